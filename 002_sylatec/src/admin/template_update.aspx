<%@ Page language="c#" Codebehind="template_update.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.template_update" %>
<html>
<head><title>修改模板</title></head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<asp:Label id="Message" runat="server"></asp:Label>
<table>
<tr><td>模板名称：</td><td><asp:TextBox id="TextBox1" runat="server"></asp:TextBox></td></tr>
<tr><td>模板作者：</td><td><asp:TextBox id="TextBox2" runat="server"></asp:TextBox></td></tr>
<tr><td>预览图片：</td><td><input type="file" id="m_file" name="m_file" runat="server"> <asp:Button id="Button2" runat="server" Text="上传"></asp:Button> <span id="contents" runat="server"></span></td></tr>
<tr><td>主模板：</td><td><asp:TextBox id="txtMainTemplate" runat="server" TextMode="MultiLine" Rows="15" Columns="80"></asp:TextBox></td></tr>
<tr><td>副模板：</td><td><asp:TextBox id="txtAuxTemplate" runat="server" TextMode="MultiLine" Rows="15" Columns="80"></asp:TextBox></td></tr>
</table>
<p>主模板与副模板都必须含有版权标签 $copyright$。</p>
<p><asp:Button id="btnUpdate" runat="server" Text="保存修改"></asp:Button> <asp:Button id="Button1" runat="server" Text="清空"></asp:Button> <asp:Button id="Rewrite" runat="server" Text="重写" Visible="False"></asp:Button> <a href="template.aspx">返回模板列表</a></p>
</form>
</body>
</html>
