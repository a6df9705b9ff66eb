<%@ Page language="c#" Codebehind="Files_Post.cs" AutoEventWireup="false" Inherits="sylatec.admin.Files_Post" %>
<html>
<head><title>上传文件</title></head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<p>文件标题：<asp:TextBox id="textfield" runat="server"></asp:TextBox></p>
<p>文件分类：<asp:DropDownList id="dropTitile1" runat="server"><asp:ListItem>未选择</asp:ListItem></asp:DropDownList></p>
<p><asp:CheckBox id="CheckBox1" runat="server" Text="收费"></asp:CheckBox>
<asp:CheckBox id="Checkbox2" runat="server" Text="隐藏"></asp:CheckBox>
<asp:CheckBox id="Checkbox3" runat="server" Text="密码" AutoPostBack="True"></asp:CheckBox>
<asp:Label id="lblPwd" runat="server" Visible="False">密码：</asp:Label><asp:TextBox id="txtpwd" runat="server" Visible="False" TextMode="Password"></asp:TextBox></p>
<p>说明：<textarea id="TEXTAREA1" runat="server" rows="3" cols="40"></textarea></p>
<p><input type="file" id="Fileupdate" runat="server">
<asp:Button id="btnUpload" runat="server" Text="上传"></asp:Button></p>
<div id="imageupfile" runat="server"></div>
<p><asp:Button id="ok" runat="server" Text="保存"></asp:Button>
<asp:Button id="reset" runat="server" Text="重置"></asp:Button></p>
</form>
</body>
</html>
