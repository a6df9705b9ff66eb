<%@ Page language="c#" Codebehind="wellavia/fileplay.aspx.cs" AutoEventWireup="false" Inherits="wellavia.fileplay" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
</head>
<body>
<div align="center">
<embed id="player" src="<%= strmove %>" autostart="true" width="400" height="300"></embed>
<br><a href="<%= strmove %>" target="_blank"><%= strmove %></a>
</div>
<%= strCopyright %>
</body>
</html>
