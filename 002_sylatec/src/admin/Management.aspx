<%@ Page language="c#" Codebehind="Management.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.management" %>
<html>
<head><title>站点设置</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>网站名称：</td><td><input id="txtSite_name" type="text" runat="server"></td></tr>
<tr><td>网站标题：</td><td><input id="txtSite_title" type="text" runat="server"></td></tr>
<tr><td>网站完整URL地址：</td><td><asp:TextBox id="txtSite_url" runat="server"></asp:TextBox></td></tr>
<tr><td>站点关键字：</td><td><input id="txtSite_keyword" type="text" runat="server"></td></tr>
<tr><td>站长版权信息：</td><td><asp:TextBox id="txtSite_copyright" runat="server" TextMode="MultiLine" Rows="4" Columns="50"></asp:TextBox></td></tr>
<tr><td>站长信箱：</td><td><input id="txtMaster_email" type="text" runat="server"></td></tr>
<tr><td>自定义首页地址：</td><td><asp:TextBox id="txtCustomize_url" runat="server"></asp:TextBox></td></tr>
<tr><td>允许游客评论：</td><td><asp:RadioButton id="raCommentYes" runat="server" GroupName="comment" Text="是"></asp:RadioButton> <asp:RadioButton id="raCommentNo" runat="server" GroupName="comment" Text="否"></asp:RadioButton></td></tr>
<tr><td>开放评论：</td><td><asp:RadioButton id="raIsCommentYes" runat="server" GroupName="iscomment" Text="是"></asp:RadioButton> <asp:RadioButton id="raIsCommentNo" runat="server" GroupName="iscomment" Text="否"></asp:RadioButton></td></tr>
<tr><td>开放会员注册：</td><td><asp:RadioButton id="raRegYes" runat="server" GroupName="reg" Text="是"></asp:RadioButton> <asp:RadioButton id="raRegNo" runat="server" GroupName="reg" Text="否"></asp:RadioButton></td></tr>
<tr><td>注册需管理员审核：</td><td><asp:RadioButton id="raChkregYes" runat="server" GroupName="chkreg" Text="是"></asp:RadioButton> <asp:RadioButton id="raChkregNo" runat="server" GroupName="chkreg" Text="否"></asp:RadioButton></td></tr>
<tr><td>图片自动缩小宽度：</td><td><input id="txtShow_imgw_num" type="text" runat="server"></td></tr>
<tr><td>过滤字符（用|分隔）：</td><td><input id="txtMax_badstr_num" type="text" runat="server"></td></tr>
<tr><td>文章摘要字符：</td><td><input id="txtAdd_pitchtime" type="text" runat="server"></td></tr>
<tr><td>留言，商品简介字符：</td><td><input id="txtshop" type="text" runat="server"></td></tr>
<tr><td>回复及留言允许最多字数：</td><td><input id="txtMax_comment_word" type="text" runat="server"></td></tr>
<tr><td>文章列表显示条数：</td><td><input id="txtartecleNum" type="text" runat="server"></td></tr>
<tr><td>相册图片显示个数：</td><td><input id="txtPhotoNum" type="text" runat="server"></td></tr>
<tr><td>相册列表显示条数：</td><td><input id="txtPhotolistNum" type="text" runat="server"></td></tr>
<tr><td>商品列表显示条数：</td><td><input id="txtShopNum" type="text" runat="server"></td></tr>
<tr><td></td><td><asp:Button id="btnSave" runat="server" Text="保存设置"></asp:Button></td></tr>
</table>
</form>
</body>
</html>
