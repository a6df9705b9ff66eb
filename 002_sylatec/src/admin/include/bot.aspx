<%@ Page language="c#" Codebehind="../../WebApplication1/admin/include/bot.aspx.cs" AutoEventWireup="false" Inherits="WebApplication1.admin.include.bot" %>
<html>
<head><title>bot</title></head>
<body>
<div align="center">sylatec V1.0</div>
</body>
</html>
