<%@ Page language="c#" Codebehind="photo_comments_mofity.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.photo_comments_mofity" %>
<html>
<head><title>修改相册评论</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>标题：</td><td><asp:TextBox id="txtTitle" runat="server" Columns="60" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td>内容：</td><td><asp:TextBox id="x11" runat="server" TextMode="MultiLine" Rows="10" Columns="60"></asp:TextBox></td></tr>
<tr><td colspan="2"><asp:Button id="btnOK" runat="server" Text="修改评论"></asp:Button> <asp:Button id="btnDraft" runat="server" Text="清除"></asp:Button> <a href="photo_comments.aspx">返回评论列表</a></td></tr>
</table>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
