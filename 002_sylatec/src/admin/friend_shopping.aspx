<%@ Page language="c#" Codebehind="friend_shopping.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Friend_Shopping" %>
<html>
<head><title>友情商品</title>
<script language="javascript">
function checkme(box, tr)
{
	tr.style.backgroundColor = box.checked ? "#e6e6e6" : "";
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Label id="Message" runat="server"></asp:Label>
<p><asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton></p>
<asp:DataGrid id="DataGrid2" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="Checkbox1" runat="server"></asp:CheckBox></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="circle_name" HeaderText="圈友"></asp:BoundColumn>
<asp:BoundColumn DataField="circle_shopping_name" HeaderText="商品名称"></asp:BoundColumn>
<asp:BoundColumn DataField="circle_shopping_internate" HeaderText="商品网址"></asp:BoundColumn>
<asp:BoundColumn DataField="circle_shopping_price" HeaderText="价格"></asp:BoundColumn>
<asp:BoundColumn DataField="circle_shopping_unit" HeaderText="单位"></asp:BoundColumn>
<asp:BoundColumn DataField="circle_shopping_sort" HeaderText="排序"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><asp:LinkButton id="lbtnUpdate" runat="server" CommandName="update">修改</asp:LinkButton> <asp:LinkButton id="lbtnUp" runat="server" CommandName="up">上移</asp:LinkButton> <asp:LinkButton id="lbtnDown" runat="server" CommandName="down">下移</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:LinkButton id="Linkbutton4" runat="server">删除所选</asp:LinkButton></p>
<p>
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 条记录，
每页 <asp:Label id="lblPageSize" runat="server"></asp:Label> 条，
第 <asp:Label id="lblCurrentPage" runat="server"></asp:Label>/<asp:Label id="lblPageCount" runat="server"></asp:Label> 页
<asp:LinkButton id="LinkFirst" runat="server" CommandName="first" OnCommand="Page_OnClick">首页</asp:LinkButton>
<asp:LinkButton id="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick">上一页</asp:LinkButton>
<asp:LinkButton id="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick">下一页</asp:LinkButton>
<asp:LinkButton id="Linklast" runat="server" CommandName="last" OnCommand="Page_OnClick">尾页</asp:LinkButton>
转到 <asp:DropDownList id="Dropdownlist1" runat="server" AutoPostBack="True" OnSelectedIndexChanged="Page_SelectIndexChanged"></asp:DropDownList> 页
</p>
<table>
<tr><td>圈友：</td><td><asp:DropDownList id="dropQuanyuan" runat="server" AutoPostBack="True"><asp:ListItem Value="">请选择圈友</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>商品名称：</td><td><asp:TextBox id="txtShopName" runat="server" Enabled="False"></asp:TextBox></td></tr>
<tr><td>商品网址：</td><td><asp:TextBox id="txtShopAddress" runat="server" Enabled="False"></asp:TextBox></td></tr>
</table>
<p><asp:Button id="Button1" runat="server" Text="确认添加"></asp:Button></p>
</form>
</body>
</html>
