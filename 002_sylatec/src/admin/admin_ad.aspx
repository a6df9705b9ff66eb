<%@ Page language="c#" Codebehind="admin_ad.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.admin_ad" %>
<html>
<head><title>广告管理</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="CheckBox1" runat="server"></asp:CheckBox></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="advert_weizhi" HeaderText="位置"></asp:BoundColumn>
<asp:BoundColumn DataField="advert_explain" HeaderText="广告说明"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="状态"><ItemTemplate><asp:LinkButton id="lbtnFettle" runat="server" CommandName="fettle"><img src='<%# DataBinder.Eval(Container.DataItem,"advert_star_stop").ToString()=="1" ? strimg1 : strimg2 %>' border="0" alt='<%# DataBinder.Eval(Container.DataItem,"advert_star_stop").ToString()=="1" ? "启用" : "停用" %>'></asp:LinkButton></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="修改"><ItemTemplate><asp:LinkButton id="lbtnUpdate" runat="server" CommandName="update">修改</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton></p>
<table>
<tr><td>广告位置：</td><td><asp:DropDownList id="DropDownList1" runat="server"><asp:ListItem Value="1">文章回复上部</asp:ListItem><asp:ListItem Value="2">相册回复上部</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>广告说明：</td><td><input id="Text1" type="text" size="50" runat="server"></td></tr>
<tr><td>广告代码：</td><td><asp:TextBox id="TEXTAREA1" runat="server" TextMode="MultiLine" Rows="8" Columns="70"></asp:TextBox></td></tr>
<tr><td colspan="2"><asp:Button id="btnUpdate" runat="server" Text="添加广告"></asp:Button></td></tr>
</table>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
