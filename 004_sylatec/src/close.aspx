<%@ Page language="c#" Codebehind="wellavia/close.cs" AutoEventWireup="false" Inherits="wellavia.close" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
</head>
<body>
<div id="closeinfo"><%= Server.HtmlEncode(strCloseInfo).Replace("\n", "<br>") %></div>
</body>
</html>
