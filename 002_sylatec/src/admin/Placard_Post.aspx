<%@ Page language="c#" Codebehind="Placard_Post.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Placard_Post" %>
<html>
<head><title>发表公告</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>标题：</td><td><asp:TextBox id="txtTitle" runat="server" Columns="60"></asp:TextBox></td></tr>
<tr><td>内容：</td><td><asp:TextBox id="x11" runat="server" TextMode="MultiLine" Rows="15" Columns="80"></asp:TextBox></td></tr>
<tr><td>附件：</td><td><input type="file" id="m_file" runat="server"> <asp:Button id="Button1" runat="server" Text="上传"></asp:Button></td></tr>
<tr><td></td><td><asp:CheckBox id="chboxZhiding" runat="server" Text="置顶"></asp:CheckBox></td></tr>
<tr><td></td><td><asp:Button id="btnOK" runat="server" Text="发表公告"></asp:Button></td></tr>
</table>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
