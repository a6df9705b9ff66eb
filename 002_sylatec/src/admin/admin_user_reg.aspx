<%@ Page language="c#" Codebehind="admin_user_reg.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.admin_user_reg" %>
<html>
<head><title>添加会员</title>
<script type="text/javascript" src="js/city.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>用户名：</td><td><input id="textID" type="text" runat="server"></td></tr>
<tr><td>密　码：</td><td><input id="textPwd" type="password" runat="server"></td></tr>
<tr><td>电子邮件：</td><td><input id="textEmail" type="text" runat="server"></td></tr>
<tr><td>真实姓名：</td><td><input id="textName" type="text" runat="server"></td></tr>
<tr><td>性　别：</td><td><input id="rbtnsex1" type="radio" name="sex" runat="server" checked>男 <input id="rbtnsex2" type="radio" name="sex" runat="server">女</td></tr>
<tr><td>出生日期：</td><td><input id="textDate" type="text" runat="server">（如 1980-01-31）</td></tr>
<tr><td>密码问题：</td><td><input id="textquestion" type="text" runat="server"></td></tr>
<tr><td>密码答案：</td><td><input id="textanswer" type="text" runat="server"></td></tr>
<tr><td>省　市：</td><td><select id="province" name="province" runat="server"><option value="">请选择</option></select> <select id="city" name="city" runat="server"><option value="">请选择</option></select></td></tr>
<tr><td>地　址：</td><td><input id="textaddress" type="text" runat="server"></td></tr>
<tr><td>电　话：</td><td><input id="texttel" type="text" runat="server"></td></tr>
<tr><td>QQ：</td><td><input id="textqq" type="text" runat="server"></td></tr>
<tr><td>MSN：</td><td><input id="textmsn" type="text" runat="server"></td></tr>
<tr><td>主　页：</td><td><input id="texthomepage" type="text" runat="server" value="http://"></td></tr>
<tr><td>审　核：</td><td><input id="rbnAuditing1" type="radio" name="Auditing" runat="server" checked>已审 <input id="rbnAuditing2" type="radio" name="Auditing" runat="server">待审</td></tr>
<tr><td>锁　定：</td><td><input id="rbningear1" type="radio" name="ingear" runat="server">锁定 <input id="rbningear2" type="radio" name="ingear" runat="server" checked>正常</td></tr>
<tr><td colspan="2"><asp:Button id="btnok" runat="server" Text="添加会员"></asp:Button></td></tr>
</table>
</form>
<script type="text/javascript">initprovcity('','');</script>
</body>
</html>
