<%@ Page language="c#" Codebehind="_default.aspx.cs" AutoEventWireup="false" Inherits="sylatec._default" %>
<html>
<head><title></title></head>
<body>
<form id="Form1" method="post" runat="server">
</form>
</body>
</html>
