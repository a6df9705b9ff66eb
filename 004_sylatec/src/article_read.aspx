<%@ Page language="c#" Codebehind="article_read.cs" AutoEventWireup="false" Inherits="sylatec.article_read" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKeys %>">
<script language="javascript">
window.onload = function()
{
	var images = document.getElementById("divContent").getElementsByTagName("img");
	for (var i = 0; i < images.length; i++)
		if (images[i].width > <%= intWithd %>) images[i].width = <%= intWithd %>;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<%= strSkinTop %>
<img src="<%= strsite_url %><%= imgsrc %>img/type_ico.gif" align="absmiddle">
<asp:DropDownList id="SelectType" runat="server" AutoPostBack="True"></asp:DropDownList>
<div id="DivAdvanse" runat="server"></div>
<div id="divContent" runat="server"></div>
<div id="DivPinglun" runat="server"></div>
<div><asp:Label id="LabelPageList" runat="server"></asp:Label></div>
<asp:Panel id="Panel1" runat="server">
<table>
<tr><td>昵称：</td><td><input type="text" id="username" runat="server"> <input type="checkbox" name="ifguest" value="1">匿名</td></tr>
<tr><td>内容：</td><td><textarea name="content" rows="6" cols="60"></textarea> <asp:Label id="Label1" runat="server"></asp:Label></td></tr>
<tr><td>验证码：</td><td><input type="text" id="txtYanzhenMa" runat="server"> <img src="/admin/CheckCode.aspx" alt="验证码"></td></tr>
<tr><td colspan="2"><asp:Button id="BtnFaBiao" runat="server" Text="发表评论"></asp:Button></td></tr>
</table>
</asp:Panel>
<%= strSkinBottom %>
</form>
</body>
</html>
