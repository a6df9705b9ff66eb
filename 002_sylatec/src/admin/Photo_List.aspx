<%@ Page language="c#" Codebehind="Photo_List1.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Photo_List1" %>
<html>
<head><title>相册管理</title>
<script type="text/javascript">
function list(el) { return el == null ? [] : (el.length == null ? [el] : el); }
function setall(el, on) { var a = list(el); for (var i = 0; i < a.length; i++) a[i].checked = on; return false; }
function checkedids(el) { var a = list(el), ids = []; for (var i = 0; i < a.length; i++) if (a[i].checked) ids.push(a[i].value); return ids.join(","); }
function post(actions, ids, moveto) {
	var f = document.getElementById("Form1");
	f.actions.value = actions; f.selectid.value = ids; f.movetoid.value = moveto;
}
function CheckAllLog(el) { return setall(el, true); }
function ClearAllLog(el) { return setall(el, false); }
function DelLog(el) {
	var ids = checkedids(el);
	if (ids == "") { alert("请选择相册"); return false; }
	if (!confirm("你确定删除所选相册及其照片吗?(不可恢复)")) return false;
	post("2", ids, ""); return true;
}
function MoveLog(el) {
	var ids = checkedids(el);
	if (ids == "") { alert("请选择相册"); return false; }
	var s = document.getElementById("dropTitile2");
	post("3", ids, s.options[s.selectedIndex].value); return true;
}
function openview(open, close, more) { open.style.display = "none"; close.style.display = "inline"; more.style.display = "block"; return false; }
function closeview(open, close, more) { open.style.display = "inline"; close.style.display = "none"; more.style.display = "none"; return false; }
function checkallfile(el) { return setall(el, true); }
function clearallfile(el) { return setall(el, false); }
function delfile(el) {
	var ids = checkedids(el);
	if (ids == "") { alert("请选择照片"); return false; }
	if (!confirm("你确定删除所选照片吗?(不可恢复)")) return false;
	post("0", ids, ""); document.getElementById("Form1").submit(); return false;
}
function movefile(el, sel) {
	var ids = checkedids(el);
	if (ids == "") { alert("请选择照片"); return false; }
	post("1", ids, sel.options[sel.selectedIndex].value); document.getElementById("Form1").submit(); return false;
}
function delOnefile(id) {
	if (!confirm("你确定删除这张照片吗?(不可恢复)")) return false;
	post("4", id, ""); document.getElementById("Form1").submit(); return false;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" name="actions" value="">
<input type="hidden" name="selectid" value="">
<input type="hidden" name="movetoid" value="">
<p><asp:DropDownList id="dropTitile1" runat="server"><asp:ListItem>所有相册</asp:ListItem><asp:ListItem>未分类</asp:ListItem></asp:DropDownList>
<asp:TextBox id="txtKeyWord" runat="server" Text="请输入关键字"></asp:TextBox>
<asp:Button id="Button2" runat="server" Text="搜索"></asp:Button></p>
<div id="contents" runat="server"></div>
<p><asp:LinkButton id="lBtnAll" runat="server">全部选中</asp:LinkButton>
<asp:LinkButton id="Linkbutton1" runat="server">取消全选</asp:LinkButton>
<asp:LinkButton id="lBtnDel" runat="server">删除已选</asp:LinkButton>
<asp:LinkButton id="lBtnMove" runat="server">移动到</asp:LinkButton>
<asp:DropDownList id="dropTitile2" runat="server"></asp:DropDownList></p>
<p>
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 个相册，
每页 <asp:Label id="lblPageSize" runat="server"></asp:Label> 个，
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
