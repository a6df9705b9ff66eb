<%@ Page language="c#" Codebehind="message.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.message" %>
<html>
<head><title>留言管理</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:TemplateColumn HeaderText="留言人"><ItemTemplate><img src='<%# DataBinder.Eval(Container.DataItem,"mess_sex").ToString()=="2" ? strwoman : strMan %>'> <%# DataBinder.Eval(Container.DataItem,"user_name") %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="mess_text" HeaderText="留言内容"></asp:BoundColumn>
<asp:BoundColumn DataField="mess_addtime" HeaderText="留言时间"></asp:BoundColumn>
<asp:BoundColumn DataField="revert_mess" HeaderText="回复"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href='Message_Rep.aspx?mess_id=<%# DataBinder.Eval(Container.DataItem,"mess_id") %>&luoSum=<%# luoSum %>'>回复</a> <asp:ImageButton id="imgBtnDelete" runat="server" CommandName="delete" ImageUrl="images/icon_del.gif" AlternateText="删除"></asp:ImageButton></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 条留言，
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
