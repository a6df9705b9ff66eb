<%@ Page language="c#" Codebehind="shopping_order.aspx.cs" AutoEventWireup="false" Inherits="sylatec.shopping_order" %>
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
