<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Pager" %>
<asp:Panel ID="pnlPager" runat="server" CssClass="pager">
    <asp:PlaceHolder ID="phPager" runat="server" />
</asp:Panel>
