<%@ Page language="c#" Codebehind="admin_link.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.admin_link" %>
<html>
<head><title>友情链接</title></head>
<body>
<form id="Form1" method="post" runat="server">
<p>友情链接（HTML）：</p>
<asp:TextBox id="x" runat="server" TextMode="MultiLine" Rows="15" Columns="80"></asp:TextBox>
<p><asp:Button id="btnok" runat="server" Text="保存"></asp:Button> <asp:Button id="btnrest" runat="server" Text="清空"></asp:Button></p>
</form>
</body>
</html>
