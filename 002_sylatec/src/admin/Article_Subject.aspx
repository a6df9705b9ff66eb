<%@ Page language="c#" Codebehind="Article_Subject.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Article_Subject" %>
<html>
<head><title>文章分类</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:BoundColumn DataField="class_id_sort" HeaderText="排序"></asp:BoundColumn>
<asp:BoundColumn DataField="class_name" HeaderText="分类名称"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:ImageButton id="Imagebtn_edit" runat="server" CommandName="Edit" ImageUrl="images/icon_edit.gif" AlternateText="修改"></asp:ImageButton>
<asp:ImageButton id="Imagebtn_up" runat="server" CommandName="up" ImageUrl="images/icon_up.gif" AlternateText="上移"></asp:ImageButton>
<asp:ImageButton id="Imagebtn_down" runat="server" CommandName="down" ImageUrl="images/icon_down.gif" AlternateText="下移"></asp:ImageButton>
<asp:ImageButton id="Imagebtn_del" runat="server" CommandName="Delete" ImageUrl="images/icon_del.gif" AlternateText="删除"></asp:ImageButton>
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>分类名称：<asp:TextBox id="textfiled" runat="server"></asp:TextBox>
<asp:Button id="submit1" runat="server" Text="增加新分类"></asp:Button></p>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
