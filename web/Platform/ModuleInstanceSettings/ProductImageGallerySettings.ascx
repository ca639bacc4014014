<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProductImageGallerySettings" %>
<table class="form">
    <tr><th>Value</th><td><asp:CheckBox ID="chkValue" runat="server" /><asp:HiddenField ID="hdnValue" runat="server" /></td></tr>
    <tr><th>Show Vendor Check</th><td><asp:CheckBox ID="showVendorCheck" runat="server" /><asp:HiddenField ID="showVendorHidden" runat="server" /></td></tr>
</table>
