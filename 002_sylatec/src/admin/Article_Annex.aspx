<%@ Page language="c#" Codebehind="Article_Annex.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Article_Annex" %>
<html>
<head><title>文章附件</title>
<script type="text/javascript">
function boxes(el) {
	if (!el) return [];
	return el.length === undefined ? [el] : el;
}
function CheckAllLog(el) {
	var list = boxes(el);
	for (var i = 0; i < list.length; i++) list[i].checked = true;
	return false;
}
function ClearAllLog(el) {
	var list = boxes(el);
	for (var i = 0; i < list.length; i++) list[i].checked = false;
	return false;
}
function DelLog(el) {
	var list = boxes(el), ids = [];
	for (var i = 0; i < list.length; i++) if (list[i].checked) ids.push(list[i].value);
	if (ids.length == 0) { alert("请选择要删除的附件"); return false; }
	if (!confirm("你确定删除这条记录吗?")) return false;
	document.getElementById("actions").value = "2";
	document.getElementById("selectid").value = ids.join(",");
	return true;
}
function btnAup(ext) {
	document.getElementById("actions").value = "4";
	document.getElementById("selectid").value = ext;
	document.getElementById("Form1").submit();
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" id="actions" name="actions" value="">
<input type="hidden" id="selectid" name="selectid" value="">
<div id="types" runat="server"></div>
<p>
<asp:LinkButton id="lBtnAll" runat="server">全选</asp:LinkButton>
<asp:LinkButton id="Linkbutton1" runat="server">取消</asp:LinkButton>
<asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton>
</p>
<div id="contents" runat="server"></div>
<p style="clear:both">
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 个附件，
每页 <asp:Label id="lblPageSize" runat="server"></asp:Label> 个，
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
