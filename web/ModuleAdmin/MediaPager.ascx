<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.MediaPager" %>
<asp:Panel ID="pnlPager" runat="server" CssClass="pager">
    <asp:PlaceHolder ID="phPager" runat="server" />
</asp:Panel>
