<%@ Page language="c#" Codebehind="shopping_information.aspx.cs" AutoEventWireup="false" Inherits="sylatec.shopping_information" %>
<html>
<head>
<title><%= P_title %></title>
<meta name="keywords" content="<%= P_Keyword %>">
<meta name="description" content="<%= P_description %>">
<script language="javascript">
function OKSub()
{
	var form = document.getElementById("Form1");
	var names = ["Textusername", "Textaddress", "TextNumber", "TextTel"];
	for (var i = 0; i < names.length; i++)
		if (form[names[i]].value.replace(/\s/g, "") == "")
		{
			alert("请填写完整的收货信息!");
			form[names[i]].focus();
			return;
		}
	if (!/^\d{1,6}$/.test(form.TextNumber.value))
	{
		alert("请输入正确的邮编格式(非字符)!");
		form.TextNumber.focus();
		return;
	}
	if (form.SelectPayMoneny.value == "0" || form.SelectCendreder.value == "0")
	{
		alert("请选择付款方式和收货方式!");
		return;
	}
	form.select_num1.value = "1";
	form.submit();
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server" onsubmit="return false;">
<input type="hidden" name="select_num1" value="">
<%= P_contents %>
</form>
</body>
</html>
