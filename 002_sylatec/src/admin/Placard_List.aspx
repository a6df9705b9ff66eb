<%@ Page language="c#" Codebehind="Placard_List.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Placard_List" %>
<html>
<head><title>公告管理</title>
<script type="text/javascript">
function checkme(box, row) {
	row.style.backgroundColor = box.checked ? "#E8F0FF" : "";
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><asp:LinkButton id="Linkbutton4" runat="server">删除所选</asp:LinkButton></p>
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="CheckBox1" runat="server"></asp:CheckBox></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="pm_topic" HeaderText="标题"></asp:BoundColumn>
<asp:BoundColumn DataField="pm_zhiding" HeaderText="置顶"></asp:BoundColumn>
<asp:BoundColumn DataField="pm_addtime" HeaderText="时间"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="编辑"><ItemTemplate><asp:LinkButton id="lbtnUpdate" runat="server" CommandName="update">编辑</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton></p>
<p>
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 条公告，
每页 <asp:Label id="lblPageSize" runat="server"></asp:Label> 条，
第 <asp:Label id="lblCurrentPage" runat="server"></asp:Label>/<asp:Label id="lblPageCount" runat="server"></asp:Label> 页
<asp:LinkButton id="LinkFirst" runat="server" CommandName="first" OnCommand="Page_OnClick">首页</asp:LinkButton>
<asp:LinkButton id="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick">上一页</asp:LinkButton>
<asp:LinkButton id="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick">下一页</asp:LinkButton>
<asp:LinkButton id="Linklast" runat="server" CommandName="last" OnCommand="Page_OnClick">尾页</asp:LinkButton>
转到 <asp:DropDownList id="DropDownList1" runat="server" AutoPostBack="True" OnSelectedIndexChanged="Page_SelectIndexChanged"></asp:DropDownList> 页
</p>
</form>
</body>
</html>
