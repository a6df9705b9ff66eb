<%@ Page language="c#" Codebehind="friend.aspx.cs" AutoEventWireup="false" Inherits="sylatec.friend" %>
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
