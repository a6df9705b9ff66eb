<%@ Page language="c#" Codebehind="../../WebApplication1/admin/include/head.aspx.cs" AutoEventWireup="false" Inherits="WebApplication1.admin.include.head" %>
<html>
<head><title>head</title></head>
<body>
<table width="100%">
<tr><td><b>网站管理后台</b></td>
<td align="right"><a href="../../default.aspx" target="_blank">网站首页</a> | <a href="../main.aspx" target="main">管理首页</a> | <a href="../admin_login.aspx?logout=1" target="_top">退出登录</a></td></tr>
</table>
</body>
</html>
