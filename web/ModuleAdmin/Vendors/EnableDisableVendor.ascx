<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.EnableDisableVendor" %>
<asp:RadioButtonList ID="rblEnableDisableVendor" runat="server">
    <asp:ListItem Value="0" Selected="True" />
    <asp:ListItem Value="1" />
</asp:RadioButtonList>
<p><asp:Literal ID="ltlDisableChildInfo" runat="server" Text="The vendor's child vendors are disabled with it." /></p>
