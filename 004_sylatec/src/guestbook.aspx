<%@ Page language="c#" Codebehind="guestbook.aspx.cs" AutoEventWireup="false" Inherits="sylatec.guestbook" %>
<html>
<head>
<title><%= strTitle %></title>
<meta name="keywords" content="<%= strKess %>">
<script language="javascript">
function CheckLength()
{
	if (document.getElementById("txtContent").value.length > <%= intLength %>)
	{
		alert("留言内容不能超过 <%= intLength %> 个字");
		return false;
	}
	return true;
}
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table align="center">
<tr><td>昵　称：</td><td><input id="txtName" type="text" runat="server"></td></tr>
<tr><td>性　别：</td><td><asp:DropDownList id="dropSex" runat="server">
<asp:ListItem Value="0">请选择</asp:ListItem>
<asp:ListItem Value="1">男</asp:ListItem>
<asp:ListItem Value="2">女</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>状　态：</td><td><asp:DropDownList id="dropStates" runat="server" AutoPostBack="true">
<asp:ListItem Value="0">请选择</asp:ListItem>
<asp:ListItem Value="1">公开</asp:ListItem>
<asp:ListItem Value="2">悄悄话</asp:ListItem>
</asp:DropDownList>
<asp:TextBox id="txtMD5PWD" runat="server" Enabled="false"></asp:TextBox></td></tr>
<tr><td>主　页：</td><td><input id="txtInternate" type="text" value="http://" runat="server"></td></tr>
<tr><td>内　容：</td><td><textarea id="txtContent" rows="8" cols="50" runat="server"></textarea><br>最多 <%= intLength %> 个字</td></tr>
<tr><td>验证码：</td><td><input id="txtYanzhenMa" type="text" value="请输入右边验证码" runat="server"> <img src="/admin/CheckCode.aspx" alt="验证码"></td></tr>
<tr><td colspan="2"><asp:Button id="btnOK" runat="server" Text="提交留言" OnClientClick="return CheckLength();"></asp:Button>
<asp:Button id="btnRest" runat="server" Text="重新填写"></asp:Button></td></tr>
</table>
</form>
</body>
</html>
