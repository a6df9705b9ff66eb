<%@ Page language="c#" Codebehind="login.aspx.cs" AutoEventWireup="false" Inherits="sylatec.login" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
<script type="text/javascript">
function LoginMethod() {
	var name = document.getElementById("txtName").value, pwd = document.getElementById("txtPwd").value;
	var code = document.cookie.match(/(^|;\s*)CheckCode=([^;]*)/);
	if (name == "" || pwd == "") { alert("请输入登录用户名和密码"); return false; }
	if (!code || document.getElementById("txtYanZhen").value.toUpperCase() != code[2]) { alert("验证码错误"); return false; }
	document.getElementById("userName").value = name;
	document.getElementById("userPwd").value = pwd;
	document.getElementById("actions").value = "1";
	return true;
}
function RedirectMethon() {
	window.location.href = "register.aspx";
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="actions" name="actions" value="">
<input type="hidden" id="userName" name="userName" value="">
<input type="hidden" id="userPwd" name="userPwd" value="">
<%= strSkinBottom %>
</form>
</body>
</html>
