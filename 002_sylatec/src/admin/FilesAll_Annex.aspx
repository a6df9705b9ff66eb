<%@ Page language="c#" Codebehind="FilesAll_Annex.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.FilesAll_Annex" %>
<html>
<head><title>文件附件</title>
<script type="text/javascript">
function GetLog(obj){
	var ids="";
	if(!obj) return ids;
	if(obj.length==undefined) obj=[obj];
	for(var i=0;i<obj.length;i++) if(obj[i].checked) ids+=(ids==""?"":",")+obj[i].value;
	return ids;
}
function SetLog(obj,checked){
	if(!obj) return false;
	if(obj.length==undefined) obj=[obj];
	for(var i=0;i<obj.length;i++) obj[i].checked=checked;
	return false;
}
function CheckAllLog(obj){ return SetLog(obj,true); }
function ClearAllLog(obj){ return SetLog(obj,false); }
function DelLog(obj){
	var ids=GetLog(obj);
	if(ids==""){ alert('请选择要删除的文件'); return false; }
	if(!confirm('你确定删除这条记录吗?')) return false;
	Form1.actions.value="2"; Form1.selectid.value=ids; Form1.submit();
	return false;
}
function btnAup(ext){
	Form1.actions.value="4"; Form1.selectid.value=ext; Form1.submit();
	return false;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" name="actions" value="0">
<input type="hidden" name="selectid" value="">
<div id="types" runat="server"></div>
<p><asp:LinkButton id="lBtnAll" runat="server">全选</asp:LinkButton>
<asp:LinkButton id="Linkbutton1" runat="server">清除</asp:LinkButton>
<asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton></p>
<div id="contents" runat="server"></div>
<p style="clear:both">
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 个文件，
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
