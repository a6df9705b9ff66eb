<%@ Page language="c#" Codebehind="shopping.aspx.cs" AutoEventWireup="false" Inherits="sylatec.shopping" %>
<html>
<head>
<title><%# strTitle %></title>
<meta name="keywords" content="<%# strKeys %>">
</head>
<body>
<%# strSkinTop %>
<form id="form1" method="post" runat="server">
<div>商品分类：<asp:DropDownList id="SelectType" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:HyperLink id="LinkView0" runat="server"></asp:HyperLink></div>
<div id="divContent" runat="server"></div>
<div class="Page_list"><asp:Label id="LabelPageList" runat="server"></asp:Label></div>
</form>
<%# strSkinBottom %>
</body>
</html>
