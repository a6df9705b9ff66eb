<%@ Page language="c#" Codebehind="article.aspx.cs" AutoEventWireup="false" Inherits="sylatec.article" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKeys %>">
<script language="javascript">
function HideDiv(element)
{
	element.style.display = element.style.display == "none" ? "" : "none";
}
function PostPassword(pwd, id)
{
	document.getElementById("txtmesspwd").value = pwd;
	document.getElementById("txtmessid").value = id;
	document.forms[0].submit();
}
function txtKeyPess(input)
{
	if (window.event && window.event.keyCode == 13) PostPassword(input.value, input.id);
}
function txtKeyPess1(img, id)
{
	PostPassword(document.getElementById(id).value, id);
}
function typeid(n)
{
	document.getElementById("type_id").value = n;
	document.forms[0].submit();
}
</script>
</head>
<body>
<form id="form1" method="post" runat="server">
<input type="hidden" id="type_id" name="type_id" value="">
<input type="hidden" id="txtmesspwd" name="txtmesspwd" value="">
<input type="hidden" id="txtmessid" name="txtmessid" value="">
<%= strSkinTop %>
<img src="<%= strsite_url %><%= imgsrc %>img/type_ico.gif" align="absmiddle">
<asp:DropDownList id="SelectType" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:HyperLink id="LinkView0" runat="server">摘要</asp:HyperLink>
| <asp:HyperLink id="LinkView1" runat="server">标题</asp:HyperLink>
<asp:HyperLink id="LinkView2" runat="server" Visible="False"></asp:HyperLink>
<div id="divContent" runat="server"></div>
<div><asp:Label id="LabelPageList" runat="server"></asp:Label></div>
<%= strSkinBottom %>
</form>
</body>
</html>
