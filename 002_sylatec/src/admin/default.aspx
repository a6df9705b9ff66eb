<%@ Page language="c#" Codebehind="default.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin._default" %>
<html>
<head><title>网站管理</title></head>
<frameset rows="60,*,30" border="0">
	<frame name="head" src="include/head.aspx" scrolling="no" noresize>
	<frameset cols="180,*" border="0">
		<frame name="menu" src="include/menu.aspx" scrolling="auto" noresize>
		<frame name="main" src="main.aspx" scrolling="auto">
	</frameset>
	<frame name="bot" src="include/bot.aspx" scrolling="no" noresize>
</frameset>
</html>
