<%@ Page language="c#" Codebehind="admin_login1.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.admin_login1" %>
<html>
<head><title>管理员登录</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table align="center">
<tr><td>用户名：</td><td><asp:TextBox id="txtUserName" runat="server"></asp:TextBox></td></tr>
<tr><td>密　码：</td><td><asp:TextBox id="txtUserPwd" runat="server" TextMode="Password"></asp:TextBox></td></tr>
<tr><td>验证码：</td><td><asp:TextBox id="txtCheckCode" runat="server"></asp:TextBox> <img src="CheckCode.aspx" alt="验证码"></td></tr>
<tr><td colspan="2"><asp:Button id="Button1" runat="server" Text="登录"></asp:Button></td></tr>
</table>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
