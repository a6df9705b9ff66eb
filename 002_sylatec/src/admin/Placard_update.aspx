<%@ Page language="c#" Codebehind="Placard_update.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Placard_update" %>
<html>
<head><title>修改公告</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>标题：</td><td><asp:TextBox id="txtTitle" runat="server" Columns="60"></asp:TextBox></td></tr>
<tr><td>内容：</td><td><asp:TextBox id="x11" runat="server" TextMode="MultiLine" Rows="15" Columns="80"></asp:TextBox></td></tr>
<tr><td></td><td><asp:CheckBox id="chZhiding" runat="server" Text="置顶"></asp:CheckBox></td></tr>
<tr><td></td><td><asp:Button id="btnOK" runat="server" Text="修改公告"></asp:Button></td></tr>
</table>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
