<%@ Page language="c#" Codebehind="photo.aspx.cs" AutoEventWireup="false" Inherits="sylatec.photo" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKeys %>">
<script language="javascript">
function HideDiv(obj)
{
	obj.style.display = obj.style.display == "none" ? "" : "none";
}
function txtKeyPess1(obj, id)
{
	var boxes = document.getElementsByName("messpwd");
	for (var i = 0; i < boxes.length; i++)
		if (boxes[i].id == id) document.getElementById("txtmesspwd").value = boxes[i].value;
	document.getElementById("txtmessid").value = id;
	document.forms[0].submit();
}
function txtKeyPess(obj)
{
	if (window.event && window.event.keyCode == 13) txtKeyPess1(obj, obj.id);
}
function typeid(id)
{
	document.getElementById("type_id").value = id;
	document.forms[0].submit();
}
function GetShowTags(id)
{
	HideDiv(document.getElementById("photolog" + id));
}
</script>
</head>
<body>
<%= strSkinTop %>
<form id="form1" method="post" runat="server">
<input type="hidden" id="type_id" name="type_id" value="">
<input type="hidden" id="txtmesspwd" name="txtmesspwd" value="">
<input type="hidden" id="txtmessid" name="txtmessid" value="">
<div>
<asp:DropDownList id="SelectType" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:HyperLink id="LinkView0" runat="server">最新图片</asp:HyperLink>
| <asp:HyperLink id="LinkView1" runat="server">相册列表</asp:HyperLink>
| <asp:HyperLink id="LinkView2" runat="server" Target="_blank" NavigateUrl='<%# strLinkView2 %>'>幻灯片播放</asp:HyperLink>
</div>
<div id="divContent" runat="server"></div>
<div class="page_list"><asp:Label id="LabelPageList" runat="server"></asp:Label></div>
</form>
<%= strSkinBottom %>
</body>
</html>
