<%@ Page language="c#" Codebehind="template_add.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.template_add" %>
<html>
<head><title>添加模板</title></head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<asp:Label id="Message" runat="server"></asp:Label>
<table>
<tr><td>模板名称：</td><td><asp:TextBox id="Textskin_name" runat="server"></asp:TextBox></td></tr>
<tr><td>模板作者：</td><td><asp:TextBox id="Textskin_aux" runat="server"></asp:TextBox></td></tr>
<tr><td>预览图片：</td><td><input type="file" id="m_file" name="m_file" runat="server"> <asp:Button id="Button2" runat="server" Text="上传"></asp:Button> <span id="contents" runat="server"></span></td></tr>
<tr><td>主模板：</td><td><asp:TextBox id="x1" runat="server" TextMode="MultiLine" Rows="15" Columns="80"></asp:TextBox></td></tr>
<tr><td>副模板：</td><td><asp:TextBox id="x2" runat="server" TextMode="MultiLine" Rows="15" Columns="80"></asp:TextBox></td></tr>
</table>
<p>主模板与副模板都必须含有版权标签 $copyright$。</p>
<p><asp:Button id="Button1" runat="server" Text="保存模板"></asp:Button> <asp:Button id="btnrest" runat="server" Text="清空"></asp:Button></p>
</form>
</body>
</html>
