<%@ Page language="c#" Codebehind="template.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.template" %>
<html>
<head><title>模板列表</title>
<style type="text/css">
.filepic { float: left; margin: 4px; }
.fileimg { width: 80px; height: 60px; }
.font11_black { font-size: 11px; color: #000000; }
.font11_red { font-size: 11px; color: #ff0000; }
.blue { color: #0000ff; }
</style>
<script language="javascript">
function buttionDel(id)
{
	if (!confirm("您确认要删除这个模板吗?")) return false;
	document.getElementById("Form1").actions.value = "1";
	document.getElementById("Form1").deleteid.value = id;
	document.getElementById("Form1").submit();
	return false;
}
function radiocheck(id)
{
	document.getElementById("Form1").actions.value = "2";
	document.getElementById("Form1").selectid.value = id;
	document.getElementById("Form1").submit();
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Label id="Message" runat="server"></asp:Label>
<p>当前默认模板：<%= skin_name %></p>
<input type="hidden" name="actions" value="0">
<input type="hidden" name="deleteid" value="0">
<input type="hidden" name="selectid" value="0">
<div id="contents" runat="server"></div>
<div style="clear: both"></div>
<p><a href="template_add.aspx">添加模板</a></p>
</form>
</body>
</html>
