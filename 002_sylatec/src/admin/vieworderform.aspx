<%@ Page language="c#" Codebehind="vieworderform.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.vieworderform" %>
<html>
<head><title>查看订单</title></head>
<body>
<table>
<tr><td>订单编号：</td><td><%= stror_num %></td></tr>
<tr><td>订单日期：</td><td><%= strDatatime %></td></tr>
<tr><td>订单状态：</td><td><%= strOder_state %></td></tr>
<tr><td>收货人：</td><td><%= strname %></td></tr>
<tr><td>邮编：</td><td><%= strOder_code %></td></tr>
<tr><td>电话：</td><td><%= strOrder_phot %></td></tr>
<tr><td>支付方式：</td><td><%= strOder_pay_mode %></td></tr>
<tr><td>地址：</td><td><%= strAddress %></td></tr>
</table>
<table>
<tr><td align="center">商品名称</td><td align="center">数量</td><td align="center">单价</td></tr>
<%= text %>
<tr><td colspan="3" align="right">合计：<%= countsum %> 元</td></tr>
</table>
<p><a href="shopping_orderform.aspx">返回订单列表</a></p>
</body>
</html>
