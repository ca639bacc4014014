<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProductDetailSpecificationSettings" %>
<table class="form">
    <tr><th>Enable None Ranked Vendor Link</th><td><asp:CheckBox ID="chkEnableNoneRankedVendorLink" runat="server" /><asp:HiddenField ID="hdnEnableNoneRankedVendorLink" runat="server" /></td></tr>
    <tr><th>Enable Minimized Vendor Link</th><td><asp:CheckBox ID="chkEnableMinimizedVendorLink" runat="server" /><asp:HiddenField ID="hdnEnableMinimizedVendorLink" runat="server" /></td></tr>
    <tr><th>Enable Standard Vendor Link</th><td><asp:CheckBox ID="chkEnableStandardVendorLink" runat="server" /><asp:HiddenField ID="hdnEnableStandardVendorLink" runat="server" /></td></tr>
    <tr><th>Enable Featured Vendor Link</th><td><asp:CheckBox ID="chkEnableFeaturedVendorLink" runat="server" /><asp:HiddenField ID="hdnEnableFeaturedVendorLink" runat="server" /></td></tr>
    <tr><th>Price Label Text</th><td><asp:TextBox ID="txtPriceLabelText" runat="server" /><asp:HiddenField ID="hdnPriceLabelText" runat="server" /></td></tr>
    <tr><th>Price Label Help Text</th><td><asp:TextBox ID="txtPriceLabelHelpText" runat="server" /><asp:HiddenField ID="hdnPriceLabelHelpText" runat="server" /></td></tr>
    <tr><th>Redirect To Vendor Detail</th><td><asp:CheckBox ID="chkRedirectToVendorDetail" runat="server" /><asp:HiddenField ID="hdnRedirectToVendorDetail" runat="server" /></td></tr>
    <tr><th>Lead Form Popup</th><td><asp:CheckBox ID="chkLeadFormPopup" runat="server" /><asp:HiddenField ID="hdnLeadFormPopup" runat="server" /></td></tr>
</table>
