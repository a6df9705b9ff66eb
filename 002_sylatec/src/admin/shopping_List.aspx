<%@ Page language="c#" Codebehind="../shopping_List.aspx.cs" AutoEventWireup="false" Inherits="sylatec.shopping_List" %>
<html>
<head><title>商品列表</title>
<script language="javascript">
function checkme(box, row) { row.style.backgroundColor = box.checked ? '#C1C7E8' : ''; }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p>
<asp:TextBox id="txtKeyWord" runat="server" Text="请输入关键字"></asp:TextBox>
<asp:DropDownList id="dropTiaoJian" runat="server">
<asp:ListItem Value="0">名称或描述</asp:ListItem>
<asp:ListItem Value="1">商品名称</asp:ListItem>
<asp:ListItem Value="2">商品描述</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList id="dropTitile1" runat="server"><asp:ListItem>全部分类</asp:ListItem><asp:ListItem>未分类</asp:ListItem></asp:DropDownList>
<asp:Button id="Button2" runat="server" Text="搜索"></asp:Button>
</p>
<p>
<asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton>
移动到 <asp:DropDownList id="dropTitile2" runat="server"><asp:ListItem>未分类</asp:ListItem></asp:DropDownList>
<asp:LinkButton id="lBtnMove" runat="server">移动所选</asp:LinkButton>
</p>
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="Checkbox1" runat="server"></asp:CheckBox></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="article_type" HeaderText="分类"></asp:BoundColumn>
<asp:BoundColumn DataField="shop_name" HeaderText="商品名称"></asp:BoundColumn>
<asp:BoundColumn DataField="shop_price" HeaderText="价格"></asp:BoundColumn>
<asp:BoundColumn DataField="shop_unit" HeaderText="单位"></asp:BoundColumn>
<asp:BoundColumn DataField="shop_addtime" HeaderText="添加时间" DataFormatString="{0:yyyy-MM-dd}"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="修改"><ItemTemplate><asp:LinkButton id="lbtnUpdate" runat="server" CommandName="update">修改</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>
<asp:LinkButton id="Linkbutton4" runat="server">删除所选</asp:LinkButton>
移动到 <asp:DropDownList id="dropTitile3" runat="server"><asp:ListItem>未分类</asp:ListItem></asp:DropDownList>
<asp:LinkButton id="Linkbutton5" runat="server">移动所选</asp:LinkButton>
<asp:DropDownList id="Dropdownlist1" runat="server" Visible="False"></asp:DropDownList>
</p>
<p>
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 件商品，
每页 <asp:Label id="lblPageSize" runat="server"></asp:Label> 件，
第 <asp:Label id="lblCurrentPage" runat="server"></asp:Label>/<asp:Label id="lblPageCount" runat="server"></asp:Label> 页
<asp:LinkButton id="LinkFirst" runat="server" CommandName="first" OnCommand="Page_OnClick">首页</asp:LinkButton>
<asp:LinkButton id="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick">上一页</asp:LinkButton>
<asp:LinkButton id="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick">下一页</asp:LinkButton>
<asp:LinkButton id="Linklast" runat="server" CommandName="last" OnCommand="Page_OnClick">尾页</asp:LinkButton>
转到 <asp:DropDownList id="dropPage" runat="server" AutoPostBack="True" OnSelectedIndexChanged="Page_SelectIndexChanged"></asp:DropDownList> 页
</p>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
