<%@ Page language="c#" Codebehind="shopping_vehicle.aspx.cs" AutoEventWireup="false" Inherits="sylatec.shopping_vehicle" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
<script language="javascript">
function shopCountSum(value, shopid)
{
	var e = window.event;
	if (e && e.keyCode == 13)
	{
		var form = document.getElementById("cartForm");
		form.shopid.value = shopid;
		form.intcount.value = value;
		form.submit();
	}
}
function deleMethod(shopid)
{
	var form = document.getElementById("cartForm");
	form.deleID.value = shopid;
	form.submit();
	return false;
}
function upbtnCountsum()
{
	var form = document.getElementById("cartForm");
	var boxes = document.getElementsByName("txtcount");
	var s = "";
	for (var i = 0; i < boxes.length; i++)
		s += boxes[i].value + ",";
	form.strcount.value = s;
	form.submit();
}
</script>
</head>
<body>
<form id="cartForm" method="post" action="shopping_vehicle.aspx" onsubmit="return false;">
<input type="hidden" name="deleID" value="">
<input type="hidden" name="shopid" value="">
<input type="hidden" name="intcount" value="">
<input type="hidden" name="strcount" value="">
<%= strSkinBottom %>
</form>
</body>
</html>
