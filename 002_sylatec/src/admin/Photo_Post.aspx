<%@ Page language="c#" Codebehind="Photo_Post.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.Photo_Post" %>
<html>
<head><title>上传照片</title></head>
<body>
<form id="Form1" method="post" runat="server">
<p>标题：<asp:TextBox id="textfield" runat="server"></asp:TextBox>
分类：<asp:DropDownList id="dropTitile1" runat="server"><asp:ListItem Value="未选择">未选择</asp:ListItem></asp:DropDownList></p>
<p><asp:CheckBox id="CheckBox1" runat="server" Text="只给会员看"></asp:CheckBox>
<asp:CheckBox id="Checkbox2" runat="server" Text="设置为目录"></asp:CheckBox>
<asp:CheckBox id="Checkbox3" runat="server" Text="设置密码" AutoPostBack="True"></asp:CheckBox>
<asp:Label id="lblPwd" runat="server" Visible="False">密码：</asp:Label><asp:TextBox id="txtpwd" runat="server" TextMode="Password" Visible="False"></asp:TextBox></p>
<p>照片：<input type="file" id="Fileupdate" runat="server">
<asp:Button id="btnUpload" runat="server" Text="上传"></asp:Button></p>
<div id="imageupfile" runat="server"></div>
<p>说明：<textarea id="TEXTAREA1" runat="server" rows="3" cols="60"></textarea></p>
<p><asp:Button id="ok" runat="server" Text="保存"></asp:Button> <asp:Button id="reset" runat="server" Text="取消"></asp:Button></p>
</form>
</body>
</html>
