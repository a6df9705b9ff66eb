<%@ Page language="c#" Codebehind="user_comments_mofity.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.user_comments_mofity" %>
<html>
<head><title>修改文章评论</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>标题：</td><td><asp:TextBox id="txtTitle" runat="server" Columns="60" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td>内容：</td><td><asp:TextBox id="txtContent" runat="server" TextMode="MultiLine" Rows="10" Columns="60"></asp:TextBox></td></tr>
<tr><td colspan="2"><asp:Button id="btnOK" runat="server" Text="修改评论"></asp:Button> <asp:Button id="btnDraft" runat="server" Text="清除"></asp:Button> <a href="user_comments.aspx">返回评论列表</a></td></tr>
</table>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
