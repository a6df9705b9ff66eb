<%@ Page language="c#" AutoEventWireup="false" %>
<form method="post" action="/login.aspx">
<input type="hidden" name="__VIEWSTATE" value="">
<input type="hidden" name="actions" value="1">
用户名：<input type="text" name="userName" size="12"><br>
密　码：<input type="password" name="userPwd" size="12"><br>
<input type="submit" value="登录"> <a href="/register.aspx">注册</a>
</form>
