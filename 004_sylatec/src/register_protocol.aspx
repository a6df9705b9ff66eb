<%@ Page language="c#" Codebehind="register_protocol.aspx.cs" AutoEventWireup="false" Inherits="sylatec.register_protocol" %>
<html>
<head>
<title><%= P_title %></title>
<meta name="keywords" content="<%= P_Keyword %>">
<meta name="description" content="<%= P_description %>">
</head>
<body>
<%= P_contents %>
</body>
</html>
