<%@ Page language="c#" Codebehind="admin_password.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.admin_password" %>
<html>
<head><title>管理员密码</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>昵称：</td><td><input id="textNice" type="text" runat="server"></td></tr>
<tr><td>原始密码：</td><td><input id="textPwdYs" type="password" runat="server"></td></tr>
<tr><td>新密码：</td><td><input id="textPwdNew" type="password" runat="server"></td></tr>
<tr><td>确认新密码：</td><td><input id="textPwdNewQr" type="password" runat="server"></td></tr>
<tr><td></td><td><asp:Button id="btnok" runat="server" Text="确定修改"></asp:Button></td></tr>
</table>
</form>
</body>
</html>
