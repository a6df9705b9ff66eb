<%@ Page language="c#" Codebehind="Message_Rep.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Message_Rep" %>
<html>
<head><title>回复留言</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>留言人：</td><td><%= mess_name %></td></tr>
<tr><td>留言时间：</td><td><%= strDateTime %></td></tr>
<tr><td>留言内容：</td><td><%= strContentMess %></td></tr>
<tr><td>回复内容：</td><td><asp:TextBox id="x" runat="server" TextMode="MultiLine" Rows="8" Columns="60"></asp:TextBox></td></tr>
<tr><td colspan="2"><asp:Button id="btnHuiFu" runat="server" Text="回复"></asp:Button> <a href="message.aspx?luoSum=<%= luoSum %>">返回留言列表</a></td></tr>
</table>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
