<%@ Page language="c#" Codebehind="shopping_Annex.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.shopping_Annex" %>
<html>
<head><title>商品图片</title>
<script language="javascript">
function boxes(list) { if (!list) return []; return list.length == undefined ? [list] : list; }
function CheckAllLog(list) { var b = boxes(list); for (var i = 0; i < b.length; i++) b[i].checked = true; return false; }
function ClearAllLog(list) { var b = boxes(list); for (var i = 0; i < b.length; i++) b[i].checked = false; return false; }
function DelLog(list) {
	var b = boxes(list), ids = [];
	for (var i = 0; i < b.length; i++) if (b[i].checked) ids.push(b[i].value);
	if (ids.length == 0) { alert('请选择要删除的图片'); return false; }
	if (!confirm('你确定删除这些图片吗?')) return false;
	Form1.actions.value = '2';
	Form1.selectid.value = ids.join(',');
	Form1.submit();
	return false;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" name="actions" value="0">
<input type="hidden" name="selectid" value="">
<div id="types" runat="server"></div>
<p>
<asp:LinkButton id="lBtnAll" runat="server">全选</asp:LinkButton>
<asp:LinkButton id="Linkbutton1" runat="server">取消</asp:LinkButton>
<asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton>
</p>
<div id="contents" runat="server"></div>
<p style="clear:both">
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 张图片，
每页 <asp:Label id="lblPageSize" runat="server"></asp:Label> 张，
第 <asp:Label id="lblCurrentPage" runat="server"></asp:Label>/<asp:Label id="lblPageCount" runat="server"></asp:Label> 页
<asp:LinkButton id="LinkFirst" runat="server" CommandName="first" OnCommand="Page_OnClick">首页</asp:LinkButton>
<asp:LinkButton id="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick">上一页</asp:LinkButton>
<asp:LinkButton id="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick">下一页</asp:LinkButton>
<asp:LinkButton id="Linklast" runat="server" CommandName="last" OnCommand="Page_OnClick">尾页</asp:LinkButton>
转到 <asp:DropDownList id="DropDownList1" runat="server" AutoPostBack="True"></asp:DropDownList> 页
</p>
</form>
</body>
</html>
