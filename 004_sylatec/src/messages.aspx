<%@ Page language="c#" Codebehind="messages.aspx.cs" AutoEventWireup="false" Inherits="sylatec.messages" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
<script language="javascript">
function MM_openBrWindow(url)
{
	window.open(url, "guestbook", "width=520,height=420,scrollbars=yes,resizable=yes");
}
function HideDiv(row)
{
	row.style.display = (row.style.display == "none") ? "" : "none";
}
function SendMessPwd(id, pwd)
{
	document.getElementById("txtmesspwd").value = pwd;
	document.getElementById("txtmessid").value = id;
	document.forms[0].submit();
}
function txtKeyPess(input)
{
	if (window.event && window.event.keyCode == 13)
	{
		SendMessPwd(input.id, input.value);
		return false;
	}
	return true;
}
function txtKeyPess1(img, id)
{
	SendMessPwd(id, document.getElementById(id).value);
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="txtmesspwd" name="txtmesspwd" value="">
<input type="hidden" id="txtmessid" name="txtmessid" value="">
<%= strSkinBottom %>
</form>
</body>
</html>
