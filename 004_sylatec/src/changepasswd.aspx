<%@ Page language="c#" Codebehind="changepasswd.cs" AutoEventWireup="false" Inherits="sylatec.changepasswd" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
<script type="text/javascript">
function passMethod() {
	var pwd1 = document.getElementById("textpwd1").value, pwd2 = document.getElementById("textpwd2").value, pwd3 = document.getElementById("textpwd3").value;
	if (pwd1 == "" || pwd2 == "") { alert("请输入旧密码和新密码"); return false; }
	if (pwd2 != pwd3) { alert("两次输入的新密码不一致"); return false; }
	document.getElementById("txtpwd1").value = pwd1;
	document.getElementById("txtpwd3").value = pwd3;
	document.getElementById("actions").value = "1";
	return true;
}
function clearMethod() {
	document.getElementById("textpwd1").value = document.getElementById("textpwd2").value = document.getElementById("textpwd3").value = "";
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="actions" name="actions" value="">
<input type="hidden" id="txtpwd1" name="txtpwd1" value="">
<input type="hidden" id="txtpwd3" name="txtpwd3" value="">
<%= strSkin_Temp %>
</form>
</body>
</html>
