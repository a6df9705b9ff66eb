<%@ Page language="c#" Codebehind="test_biaoqian.aspx.cs" AutoEventWireup="false" Inherits="sylatec.test_biaoqian" %>
<asp:Panel id="PanelContent" runat="server" Visible="false"><asp:Label id="GongGaoContent" runat="server"></asp:Label></asp:Panel>
<asp:Panel id="PanelTable" runat="server" Visible="false"><asp:Label id="GongGaoTable" runat="server"></asp:Label></asp:Panel>
