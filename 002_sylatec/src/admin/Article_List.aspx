<%@ Page language="c#" Codebehind="Article_List.aspx.cs" AutoEventWireup="false" Inherits="sylatec.Article_List" %>
<html>
<head><title>文章管理</title>
<script type="text/javascript">
function checkme(box, row) {
	row.style.backgroundColor = box.checked ? "#E8F0FF" : "";
}
function checkAll(on) {
	var boxes = document.getElementsByTagName("input");
	for (var i = 0; i < boxes.length; i++)
		if (boxes[i].type == "checkbox") boxes[i].checked = on;
	return false;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p>
<asp:TextBox id="txtKeyWord" runat="server" Text="请输入关键字"></asp:TextBox>
<asp:DropDownList id="dropTiaoJian" runat="server">
<asp:ListItem Value="0">标题或内容</asp:ListItem>
<asp:ListItem Value="1">标题</asp:ListItem>
<asp:ListItem Value="2">内容</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList id="dropTitile1" runat="server">
<asp:ListItem>所有栏目</asp:ListItem>
<asp:ListItem>未分类</asp:ListItem>
</asp:DropDownList>
<asp:Button id="Button2" runat="server" Text="搜索"></asp:Button>
</p>
<p>
<asp:LinkButton id="lBtnAll" runat="server" OnClientClick="return checkAll(true);">全选</asp:LinkButton>
<asp:LinkButton id="Linkbutton1" runat="server" OnClientClick="return checkAll(false);">取消</asp:LinkButton>
<asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton>
<asp:LinkButton id="lBtnMove" runat="server">移动到</asp:LinkButton>
<asp:DropDownList id="dropTitile2" runat="server"></asp:DropDownList>
</p>
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="CheckBox1" runat="server"></asp:CheckBox></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="A_topic" HeaderText="标题"></asp:BoundColumn>
<asp:BoundColumn DataField="article_type" HeaderText="分类"></asp:BoundColumn>
<asp:BoundColumn DataField="A_addtime" HeaderText="时间"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="编辑"><ItemTemplate><asp:LinkButton id="lbtnUpdate" runat="server" CommandName="update">编辑</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>
<asp:LinkButton id="Linkbutton4" runat="server">删除所选</asp:LinkButton>
<asp:LinkButton id="Linkbutton5" runat="server">移动到</asp:LinkButton>
<asp:DropDownList id="dropTitile3" runat="server"></asp:DropDownList>
</p>
<p>
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 篇文章，
每页 <asp:Label id="lblPageSize" runat="server"></asp:Label> 篇，
第 <asp:Label id="lblCurrentPage" runat="server"></asp:Label>/<asp:Label id="lblPageCount" runat="server"></asp:Label> 页
<asp:LinkButton id="LinkFirst" runat="server" CommandName="first" OnCommand="Page_OnClick">首页</asp:LinkButton>
<asp:LinkButton id="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick">上一页</asp:LinkButton>
<asp:LinkButton id="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick">下一页</asp:LinkButton>
<asp:LinkButton id="Linklast" runat="server" CommandName="last" OnCommand="Page_OnClick">尾页</asp:LinkButton>
转到 <asp:DropDownList id="dropPage" runat="server" AutoPostBack="True"></asp:DropDownList> 页
</p>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
