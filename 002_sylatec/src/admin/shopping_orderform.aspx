<%@ Page language="c#" Codebehind="shopping_orderform.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.shopping_orderform" %>
<html>
<head><title>订单管理</title></head>
<body>
<form id="Form1" method="post" runat="server">
<p>订单状态：
<asp:DropDownList id="select" runat="server">
<asp:ListItem>全部订单</asp:ListItem>
<asp:ListItem>等待处理</asp:ListItem>
<asp:ListItem>正在处理</asp:ListItem>
<asp:ListItem>正在配送</asp:ListItem>
<asp:ListItem>完成配送</asp:ListItem>
</asp:DropDownList>
<asp:Button id="btnselect" runat="server" Text="查询"></asp:Button>
</p>
<asp:DataGrid id="DataGrid1" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:TemplateColumn HeaderText="序号"><ItemTemplate><%# orderNo + Container.ItemIndex + 1 %></ItemTemplate></asp:TemplateColumn>
<asp:HyperLinkColumn DataTextField="oder_number" DataNavigateUrlField="oder_id" DataNavigateUrlFormatString="vieworderform.aspx?oder_id={0}" HeaderText="订单编号"></asp:HyperLinkColumn>
<asp:BoundColumn DataField="oder_name" HeaderText="收货人"></asp:BoundColumn>
<asp:BoundColumn DataField="oder_addtime" HeaderText="下单时间" DataFormatString="{0:yyyy-MM-dd HH:mm}"></asp:BoundColumn>
<asp:BoundColumn DataField="stroder_pay_mode" HeaderText="支付方式"></asp:BoundColumn>
<asp:BoundColumn DataField="stroder_collect_mode" HeaderText="送货方式"></asp:BoundColumn>
<asp:TemplateColumn HeaderText="订单状态"><ItemTemplate>
<asp:DropDownList id="DropDownList1" runat="server">
<asp:ListItem>等待处理</asp:ListItem>
<asp:ListItem>正在处理</asp:ListItem>
<asp:ListItem>正在配送</asp:ListItem>
<asp:ListItem>完成配送</asp:ListItem>
</asp:DropDownList>
<asp:ImageButton id="ImaBtnEdit" runat="server" CommandName="update" ImageUrl="images/edit_ico.gif" AlternateText="修改状态"></asp:ImageButton>
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>
共 <asp:Label id="lblRecordCount" runat="server"></asp:Label> 个订单，
每页 <asp:Label id="lblPageSize" runat="server"></asp:Label> 个，
第 <asp:Label id="lblCurrentPage" runat="server"></asp:Label>/<asp:Label id="lblPageCount" runat="server"></asp:Label> 页
<asp:LinkButton id="LinkFirst" runat="server" CommandName="first" OnCommand="Page_OnClick">首页</asp:LinkButton>
<asp:LinkButton id="lbnPrevPage" runat="server" CommandName="prev" OnCommand="Page_OnClick">上一页</asp:LinkButton>
<asp:LinkButton id="lbnNextPage" runat="server" CommandName="next" OnCommand="Page_OnClick">下一页</asp:LinkButton>
<asp:LinkButton id="Linklast" runat="server" CommandName="last" OnCommand="Page_OnClick">尾页</asp:LinkButton>
转到 <asp:DropDownList id="dropPage" runat="server" AutoPostBack="True" OnSelectedIndexChanged="Page_SelectIndexChanged"></asp:DropDownList> 页
</p>
</form>
</body>
</html>
