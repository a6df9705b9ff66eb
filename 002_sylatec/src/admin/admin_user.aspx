<%@ Page language="c#" Codebehind="admin_user.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.admin_user" %>
<html>
<head><title>会员管理</title></head>
<body>
<form id="Form1" method="post" runat="server">
<p>
<asp:TextBox id="textfield" runat="server" Text="请输入关键字"></asp:TextBox>
<asp:DropDownList id="DropDownList1" runat="server">
<asp:ListItem Value="0">用户名或注册时间</asp:ListItem>
<asp:ListItem Value="1">用户名</asp:ListItem>
<asp:ListItem Value="2">注册时间</asp:ListItem>
</asp:DropDownList>
<asp:Button id="btnselect" runat="server" Text="搜索"></asp:Button>
<asp:Button id="Button1" runat="server" Text="添加会员"></asp:Button>
</p>
<p>
<asp:LinkButton id="lBtnDel" runat="server">删除所选</asp:LinkButton>
<asp:DropDownList id="dropTitile2" runat="server"><asp:ListItem>已审</asp:ListItem><asp:ListItem>待审</asp:ListItem></asp:DropDownList>
<asp:LinkButton id="lBtnMove" runat="server">设置审核</asp:LinkButton>
<asp:DropDownList id="dropTitile5" runat="server"><asp:ListItem>锁定</asp:ListItem><asp:ListItem>正常</asp:ListItem></asp:DropDownList>
<asp:LinkButton id="Linkbutton1" runat="server">设置锁定</asp:LinkButton>
</p>
<asp:DataGrid id="datagrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="checkbox1" runat="server"></asp:CheckBox></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="user_name" HeaderText="用户名"></asp:BoundColumn>
<asp:BoundColumn DataField="user_email" HeaderText="电子邮件"></asp:BoundColumn>
<asp:BoundColumn DataField="user_addtime" HeaderText="注册时间"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="审核"><ItemTemplate><asp:LinkButton id="lbtnAuditing" runat="server" CommandName="Auditing"><img src='<%# DataBinder.Eval(Container.DataItem,"user_Auditing").ToString()=="1" ? ys_ico : ds_ico %>' border="0" alt='<%# DataBinder.Eval(Container.DataItem,"user_Auditing").ToString()=="1" ? "已审" : "待审" %>'></asp:LinkButton></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="锁定"><ItemTemplate><asp:LinkButton id="lbtnIngear" runat="server" CommandName="ingear"><img src='<%# DataBinder.Eval(Container.DataItem,"user_ingear").ToString()=="1" ? sd_ico : none_ico %>' border="0" alt='<%# DataBinder.Eval(Container.DataItem,"user_ingear").ToString()=="1" ? "锁定" : "正常" %>'></asp:LinkButton></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="修改"><ItemTemplate><asp:LinkButton id="lbtnUpdate" runat="server" CommandName="update">修改</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>
<asp:LinkButton id="Linkbutton2" runat="server">删除所选</asp:LinkButton>
<asp:DropDownList id="dropTitile3" runat="server"><asp:ListItem>已审</asp:ListItem><asp:ListItem>待审</asp:ListItem></asp:DropDownList>
<asp:LinkButton id="Linkbutton3" runat="server">设置审核</asp:LinkButton>
<asp:DropDownList id="dropTitile4" runat="server"><asp:ListItem>锁定</asp:ListItem><asp:ListItem>正常</asp:ListItem></asp:DropDownList>
<asp:LinkButton id="Linkbutton4" runat="server">设置锁定</asp:LinkButton>
<asp:DropDownList id="Dropdownlist3" runat="server" Visible="False"></asp:DropDownList>
</p>
<p>
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 条记录，
每页 <asp:Label id="lblPageSize" runat="server"></asp:Label> 条，
第 <asp:Label id="lblCurrentPage" runat="server"></asp:Label>/<asp:Label id="lblPageCount" runat="server"></asp:Label> 页
<asp:LinkButton id="LinkFirst" runat="server" CommandName="first" OnCommand="Page_OnClick">首页</asp:LinkButton>
<asp:LinkButton id="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick">上一页</asp:LinkButton>
<asp:LinkButton id="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick">下一页</asp:LinkButton>
<asp:LinkButton id="Linklast" runat="server" CommandName="last" OnCommand="Page_OnClick">尾页</asp:LinkButton>
转到 <asp:DropDownList id="dropPage" runat="server" AutoPostBack="True"></asp:DropDownList> 页
</p>
</form>
</body>
</html>
