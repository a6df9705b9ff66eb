<%@ Page language="c#" Codebehind="main.aspx.cs" AutoEventWireup="false" Inherits="MelviVik.main" %>
<html>
<head>
<title><%# strSiteName %>-<%# strSiteTitle %></title>
<meta name="keywords" content="<%# strSiteKeyword %>">
<script language="javascript">
function GetShowTags(element, url)
{
	var xhr = new XMLHttpRequest();
	xhr.onreadystatechange = function()
	{
		if (xhr.readyState == 4) element.innerHTML = xhr.responseText;
	};
	xhr.open("GET", url, true);
	xhr.send(null);
}
function typeid(id)
{
	window.location.href = "article.aspx?typeidtemp=" + id;
}
</script>
</head>
<body>
<%# strSkinContent %>
<%# strJavascript %>
</body>
</html>
