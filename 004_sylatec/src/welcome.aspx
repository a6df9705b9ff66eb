<%@ Page language="c#" Codebehind="wellavia/welcome.aspx.cs" AutoEventWireup="false" Inherits="wellavia.welcome" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
</head>
<body>
<%= strSkin_Temp %>
</body>
</html>
