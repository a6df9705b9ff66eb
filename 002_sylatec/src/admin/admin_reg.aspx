<%@ Page language="c#" Codebehind="admin_reg.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.admin_reg" %>
<html>
<head><title>注册条款</title></head>
<body>
<form id="Form1" method="post" runat="server">
<p>注册条款：</p>
<asp:TextBox id="x" runat="server" TextMode="MultiLine" Rows="15" Columns="70"></asp:TextBox>
<p><asp:Button id="btnok" runat="server" Text="保存"></asp:Button> <asp:Button id="btnrest" runat="server" Text="清空"></asp:Button></p>
</form>
</body>
</html>
