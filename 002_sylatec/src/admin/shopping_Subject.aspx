<%@ Page language="c#" Codebehind="Shops_Subject.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Shops_Subject" %>
<html>
<head><title>商品分类</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:BoundColumn DataField="class_id_sort" HeaderText="排序"></asp:BoundColumn>
<asp:BoundColumn DataField="class_name" HeaderText="分类名称"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="修改"><ItemTemplate><asp:ImageButton id="Imagebtn_edit" runat="server" CommandName="Edit" ImageUrl="images/edit_ico.gif" AlternateText="修改"></asp:ImageButton></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="上移"><ItemTemplate><asp:ImageButton id="Imagebtn_up" runat="server" CommandName="up" ImageUrl="images/up_ico.gif" AlternateText="上移"></asp:ImageButton></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="下移"><ItemTemplate><asp:ImageButton id="Imagebtn_down" runat="server" CommandName="down" ImageUrl="images/down_ico.gif" AlternateText="下移"></asp:ImageButton></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="删除"><ItemTemplate><asp:ImageButton id="Imagebtn_del" runat="server" CommandName="Delete" ImageUrl="images/del_ico.gif" AlternateText="删除"></asp:ImageButton></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>分类名称：<asp:TextBox id="textfiled" runat="server"></asp:TextBox> <asp:Button id="submit1" runat="server" Text="增加新分类"></asp:Button></p>
</form>
</body>
</html>
