<%@ Page language="c#" Codebehind="Circle_Friend.cs" AutoEventWireup="false" Inherits="sylatec.admin.Circle_Friend" %>
<html>
<head><title>友情网站</title>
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
<asp:BoundColumn DataField="circle_name" HeaderText="圈友姓名"></asp:BoundColumn>
<asp:BoundColumn DataField="circle_nameboard" HeaderText="站点名"></asp:BoundColumn>
<asp:BoundColumn DataField="circle_internate" HeaderText="网址"></asp:BoundColumn>
<asp:BoundColumn DataField="circle_sort" HeaderText="排序"></asp:BoundColumn>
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
转到 <asp:DropDownList id="DropDownList1" runat="server" AutoPostBack="True" OnSelectedIndexChanged="Page_SelectIndexChanged"></asp:DropDownList> 页
</p>
<table>
<tr><td>圈友姓名：</td><td><asp:TextBox id="txtName" runat="server"></asp:TextBox></td></tr>
<tr><td>站点名：</td><td><asp:TextBox id="txtNameboard" runat="server"></asp:TextBox></td></tr>
<tr><td>网址：</td><td><asp:TextBox id="txtInternate" runat="server" Text="http://"></asp:TextBox></td></tr>
<tr><td>性别：</td><td><asp:RadioButton id="raSexMan" runat="server" GroupName="sex" Text="男" Checked="True"></asp:RadioButton> <asp:RadioButton id="raSexWom" runat="server" GroupName="sex" Text="女"></asp:RadioButton></td></tr>
<tr><td>置顶：</td><td><asp:RadioButton id="raZhiDing" runat="server" GroupName="top" Text="置顶"></asp:RadioButton> <asp:RadioButton id="raQuXiao" runat="server" GroupName="top" Text="取消" Checked="True"></asp:RadioButton></td></tr>
<tr><td>显示：</td><td><asp:RadioButton id="raHigh" runat="server" GroupName="popedom" Text="高亮"></asp:RadioButton> <asp:RadioButton id="raShow" runat="server" GroupName="popedom" Text="普通" Checked="True"></asp:RadioButton></td></tr>
<tr><td>备注：</td><td><asp:TextBox id="txtRemark" runat="server" TextMode="MultiLine" Rows="4" Columns="40"></asp:TextBox></td></tr>
</table>
<p><asp:Button id="Button1" runat="server" Text="添加圈友"></asp:Button> <asp:Button id="Button2" runat="server" Text="清空"></asp:Button></p>
</form>
</body>
</html>
