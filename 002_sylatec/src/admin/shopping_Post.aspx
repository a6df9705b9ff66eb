<%@ Page language="c#" Codebehind="shopping_Post.aspx.cs" AutoEventWireup="false" Inherits="sylatec.admin.shopping_Post" %>
<html>
<head><title>添加商品</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>商品名称：</td><td><asp:TextBox id="textname" runat="server" Columns="40"></asp:TextBox></td></tr>
<tr><td>商品分类：</td><td><asp:DropDownList id="DropDownList1" runat="server"><asp:ListItem>请选择分类</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>商品价格：</td><td><asp:TextBox id="textprice" runat="server"></asp:TextBox> 元</td></tr>
<tr><td>商品单位：</td><td><asp:DropDownList id="DropDownList2" runat="server"><asp:ListItem>请选择单位</asp:ListItem><asp:ListItem>个</asp:ListItem><asp:ListItem>件</asp:ListItem><asp:ListItem>台</asp:ListItem><asp:ListItem>套</asp:ListItem><asp:ListItem>本</asp:ListItem><asp:ListItem>把</asp:ListItem><asp:ListItem>只</asp:ListItem><asp:ListItem>双</asp:ListItem><asp:ListItem>条</asp:ListItem><asp:ListItem>张</asp:ListItem><asp:ListItem>支</asp:ListItem><asp:ListItem>盒</asp:ListItem><asp:ListItem>箱</asp:ListItem><asp:ListItem>包</asp:ListItem><asp:ListItem>袋</asp:ListItem><asp:ListItem>瓶</asp:ListItem><asp:ListItem>斤</asp:ListItem><asp:ListItem>公斤</asp:ListItem><asp:ListItem>米</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>商品图片：</td><td><input type="file" id="m_file" runat="server"> <asp:Button id="Button1" runat="server" Text="上传"></asp:Button> <span id="contents" runat="server"></span></td></tr>
<tr><td>商品描述：</td><td><asp:TextBox id="x" runat="server" TextMode="MultiLine" Rows="10" Columns="60"></asp:TextBox></td></tr>
<tr><td></td><td><asp:Button id="ok" runat="server" Text="添加商品"></asp:Button> <asp:Button id="Rewrite" runat="server" Text="重写"></asp:Button>
<asp:ImageButton id="ImageButton1" runat="server" Visible="False"></asp:ImageButton></td></tr>
</table>
<asp:Label id="Message" runat="server"></asp:Label>
</form>
</body>
</html>
