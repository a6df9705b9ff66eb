<%@ Page language="c#" Codebehind="main.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.main" %>
<html>
<head><title>管理首页</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>系统状态：</td><td><asp:Label id="Label1" runat="server"></asp:Label></td></tr>
<tr><td>关闭说明：</td><td><textarea id="TEXTAREA1" runat="server" rows="5" cols="50"></textarea></td></tr>
<tr><td></td><td><asp:Button id="btnClose" runat="server" Text="关闭系统"></asp:Button></td></tr>
<tr><td>授权序列号：</td><td><asp:TextBox id="txtlogion" runat="server" Columns="30"></asp:TextBox> <asp:Label id="Label2" runat="server"></asp:Label> <asp:Button id="btnYanzheng" runat="server" Text="授权验证"></asp:Button></td></tr>
</table>
<table>
<tr><td>服务器类型：</td><td><%= ServerType %></td></tr>
<tr><td>服务器名：</td><td><%= ServerHost %></td></tr>
<tr><td>服务器软件：</td><td><%= ServerIIS %></td></tr>
<tr><td>服务器时间：</td><td><%= ServerTime %></td></tr>
<tr><td>服务器IP：</td><td><%= ServerSize %></td></tr>
<tr><td>网站占用空间：</td><td><%= ServerPath %> MB</td></tr>
</table>
</form>
</body>
</html>
