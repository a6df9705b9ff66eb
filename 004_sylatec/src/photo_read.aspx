<%@ Page language="c#" Codebehind="photo_read.aspx.cs" AutoEventWireup="false" Inherits="sylatec.photo_read" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
<meta name="description" content="<%= P_description %>">
<script language="javascript">
function PhotoPass(id)
{
	document.getElementById("selects").value = id;
	document.forms[0].submit();
}
function Num(dir)
{
	document.getElementById("actives").value = dir;
	document.forms[0].submit();
}
function MM_openBrWindow(url)
{
	window.open(url, "playphoto", "width=640,height=520,resizable=yes");
}
function ShowPhoto()
{
	var view = document.getElementById("article_view");
	if (view == null) return;
	var imgs = view.getElementsByTagName("img");
	for (var i = 0; i < imgs.length; i++)
		if (imgs[i].width > <%= strWidth %>) imgs[i].width = <%= strWidth %>;
	view.style.display = "";
}
</script>
</head>
<body onload="ShowPhoto()">
<%= strSkinTop %>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="actives" name="actives" value="">
<input type="hidden" id="selects" name="selects" value="">
<div id="DivAdvanse" runat="server"></div>
<div><asp:DropDownList id="SelectType" runat="server" AutoPostBack="True"></asp:DropDownList></div>
<div id="divContent" runat="server"></div>
<div id="DivPinglun" runat="server"></div>
<div class="page_list"><asp:Label id="LabelPageList" runat="server"></asp:Label></div>
<asp:Panel id="Panel1" runat="server">
<table class="table_width">
<tr><td>昵称：</td><td><input type="text" id="username" runat="server"> <input type="checkbox" name="ifguest" value="1">匿名发表</td></tr>
<tr><td>内容：</td><td><textarea name="content" rows="6" cols="50"></textarea> <asp:Label id="Label1" runat="server"></asp:Label></td></tr>
<tr><td>验证码：</td><td><input type="text" id="txtYanzhenMa" runat="server"> <img src="/admin/CheckCode.aspx" alt="验证码"></td></tr>
<tr><td></td><td><asp:Button id="BtnFaBiao" runat="server" Text="发表评论"></asp:Button></td></tr>
</table>
</asp:Panel>
</form>
<%= strSkinBottom %>
</body>
</html>
