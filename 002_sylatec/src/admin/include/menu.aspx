<%@ Page language="c#" Codebehind="menu.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.include.menu" %>
<html>
<head><title>menu</title></head>
<body>
<p><b>系统管理</b><br>
<a href="../main.aspx" target="main">管理首页</a><br>
<a href="../Management.aspx" target="main">站点设置</a><br>
<a href="../admin_password.aspx" target="main">管理员密码</a><br>
<a href="../admin_reg.aspx" target="main">注册条款</a><br>
<a href="../admin_ip.aspx" target="main">IP限制</a><br>
<a href="../admin_link.aspx" target="main">友情链接</a><br>
<a href="../admin_ad.aspx" target="main">广告管理</a><br>
</p>
<p><b>会员管理</b><br>
<a href="../admin_user.aspx" target="main">会员列表</a><br>
<a href="../admin_user_reg.aspx" target="main">添加会员</a><br>
</p>
<p><b>留言评论</b><br>
<a href="../message.aspx" target="main">留言管理</a><br>
<a href="../user_comments.aspx" target="main">文章评论</a><br>
<a href="../photo_comments.aspx" target="main">相册评论</a><br>
</p>
<p><b>文章管理</b><br>
<a href="../Article_Post.aspx" target="main">发表文章</a><br>
<a href="../Article_List.aspx" target="main">文章列表</a><br>
<a href="../Article_Draft.aspx" target="main">草稿箱</a><br>
<a href="../Article_Subject.aspx" target="main">文章分类</a><br>
<a href="../Article_Annex.aspx" target="main">文章附件</a><br>
<a href="../Placard_Post.aspx" target="main">发布公告</a><br>
<a href="../Placard_List.aspx" target="main">公告列表</a><br>
</p>
<p><b>相册管理</b><br>
<a href="../Photo_Post.aspx" target="main">上传相册</a><br>
<a href="../Photo_List.aspx" target="main">相册列表</a><br>
<a href="../Photo_Subject.aspx" target="main">相册分类</a><br>
</p>
<p><b>文件管理</b><br>
<a href="../Files_Post.aspx" target="main">上传文件</a><br>
<a href="../files_List.aspx" target="main">文件列表</a><br>
<a href="../files_Subject.aspx" target="main">文件分类</a><br>
<a href="../Files_ListAdd.aspx" target="main">未归档文件</a><br>
<a href="../FilesAll_Annex.aspx" target="main">文件附件</a><br>
</p>
<p><b>商城管理</b><br>
<a href="../shopping_Post.aspx" target="main">添加商品</a><br>
<a href="../shopping_List.aspx" target="main">商品列表</a><br>
<a href="../shopping_Subject.aspx" target="main">商品分类</a><br>
<a href="../shopping_Annex.aspx" target="main">商品图片</a><br>
<a href="../shopping_orderform.aspx" target="main">订单管理</a><br>
</p>
<p><b>友情网站</b><br>
<a href="../Circle_Friend.aspx" target="main">友情网站</a><br>
<a href="../friend_shopping.aspx" target="main">友情商品</a><br>
</p>
<p><b>模板管理</b><br>
<a href="../template.aspx" target="main">模板列表</a><br>
<a href="../template_add.aspx" target="main">添加模板</a><br>
</p>
</body>
</html>
