<%@ Page language="c#" Codebehind="Files_List.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Files_List" %>
<html>
<head><title>文件列表</title>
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
	if(!confirm('您确认要删除已选记录吗?')) return false;
	Form1.actions.value="2"; Form1.selectid.value=ids; Form1.submit();
	return false;
}
function MoveLog(obj){
	var ids=GetLog(obj);
	var drop=document.getElementById("dropTitile2");
	if(ids==""){ alert('请选择要移动的文件'); return false; }
	if(drop.selectedIndex==0){ alert('请选择要移动的文件分类'); return false; }
	Form1.actions.value="3"; Form1.selectid.value=ids; Form1.movetoid.value=drop.options[drop.selectedIndex].text; Form1.submit();
	return false;
}
function delOnefile(id){
	if(!confirm('你确定删除这个附件吗?')) return false;
	Form1.actions.value="4"; Form1.selectid.value=id; Form1.submit();
	return false;
}
function openview(a,b,div){ a.style.display="none"; b.style.display="inline"; div.style.display="block"; return false; }
function closeview(a,b,div){ a.style.display="inline"; b.style.display="none"; div.style.display="none"; return false; }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<input type="hidden" name="actions" value="0">
<input type="hidden" name="selectid" value="">
<input type="hidden" name="movetoid" value="">
<p><asp:DropDownList id="dropTitile1" runat="server"><asp:ListItem>所有文件</asp:ListItem><asp:ListItem>未分类</asp:ListItem></asp:DropDownList>
<asp:TextBox id="txtKeyWord" runat="server" Text="请输入关键字"></asp:TextBox>
<asp:Button id="Button2" runat="server" Text="搜索"></asp:Button></p>
<p><asp:LinkButton id="lBtnAll" runat="server">全选</asp:LinkButton>
<asp:LinkButton id="Linkbutton1" runat="server">清除</asp:LinkButton>
<asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton>
<asp:DropDownList id="dropTitile2" runat="server"><asp:ListItem>移动到分类</asp:ListItem></asp:DropDownList>
<asp:LinkButton id="lBtnMove" runat="server">移动</asp:LinkButton></p>
<div id="contents" runat="server"></div>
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
</form>
</body>
</html>
