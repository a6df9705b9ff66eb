<%@ Page language="c#" Codebehind="error.aspx.cs" AutoEventWireup="false" Inherits="sylatec.error" %>
<html>
<head><title>出错了 - <%= strInterName %></title></head>
<body>
<p>错误信息：<asp:Label id="label_errormsg" runat="server"></asp:Label><%= strerror %></p>
<p>请与网站管理员联系：<a href="mailto:<%= strEmail %>"><%= strEmail %></a></p>
<p><a href="<%= strInterner %>"><%= strInterName %></a></p>
</body>
</html>
