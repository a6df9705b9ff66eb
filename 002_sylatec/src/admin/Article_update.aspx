<%@ Page language="c#" Codebehind="Article_update.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Article_update" %>
<html>
<head><title>修改文章</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>标题：</td><td><asp:TextBox id="txtTitle" runat="server" Columns="60"></asp:TextBox></td></tr>
<tr><td>分类：</td><td><asp:DropDownList id="dropTitile" runat="server"><asp:ListItem Value="未选择">未分类</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>内容：</td><td><asp:TextBox id="x11" runat="server" TextMode="MultiLine" Rows="15" Columns="80"></asp:TextBox></td></tr>
<tr><td>附件：</td><td><input type="file" id="m_file" runat="server"> <asp:Button id="Button1" runat="server" Text="上传"></asp:Button></td></tr>
<tr><td>时间：</td><td><asp:TextBox id="txtTime" runat="server"></asp:TextBox></td></tr>
<tr><td>选项：</td><td>
<asp:CheckBox id="chkTop" runat="server" Text="置顶"></asp:CheckBox>
<asp:CheckBox id="chkRevert" runat="server" Text="允许评论"></asp:CheckBox>
<asp:CheckBox id="chkBrowse" runat="server" Text="会员浏览"></asp:CheckBox>
<asp:CheckBox id="chkFine" runat="server" Text="焦点图片新闻"></asp:CheckBox>
<asp:CheckBox id="chkEncrypt" runat="server" Text="加密文章" AutoPostBack="True"></asp:CheckBox>
<asp:Label id="lblpwd" runat="server" Visible="False">文章密码：</asp:Label><asp:TextBox id="txtpwd" runat="server" Visible="False"></asp:TextBox>
</td></tr>
<tr><td></td><td><asp:Button id="btnOK" runat="server" Text="发表"></asp:Button> <asp:Button id="btnDraft" runat="server" Text="保存到草稿箱"></asp:Button></td></tr>
</table>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
