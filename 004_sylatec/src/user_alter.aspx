<%@ Page language="c#" Codebehind="user_alter.aspx.cs" AutoEventWireup="false" Inherits="sylatec.user_alter" %>
<html>
<head>
<title><%= P_title %></title>
<meta name="keywords" content="<%= P_Keyword %>">
<meta name="description" content="<%= P_description %>">
<script type="text/javascript" src="/js/member.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="select_num1" name="select_num1" value="">
<%= P_contents %>
</form>
<script type="text/javascript">if (byId("province")) { initprovcity("", ""); <%= java_server_call %> }</script>
</body>
</html>
