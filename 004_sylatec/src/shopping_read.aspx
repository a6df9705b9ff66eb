<%@ Page language="c#" Codebehind="shopping_read.aspx.cs" AutoEventWireup="false" Inherits="sylatec.shopping_read" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
<meta name="description" content="<%= Server.HtmlEncode(P_description) %>">
<script language="javascript">
function Recrid(id)
{
	window.location = "<%= strsite_url %>shopping_vehicle.aspx?shop_id=" + id;
}
</script>
</head>
<body>
<%= strSkinBottom %>
<script language="javascript">
window.onload = function()
{
	var view = document.getElementById("article_view");
	if (view == null) return;
	view.style.display = "";
	var imgs = view.getElementsByTagName("img");
	for (var i = 0; i < imgs.length; i++)
		if (imgs[i].width > <%= intWithd %>) imgs[i].width = <%= intWithd %>;
};
</script>
</body>
</html>
