<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.VendorTopContentSettings" %>
<table class="form">
    <tr><th>Vendor Top Content Title Length</th><td><asp:TextBox ID="vendorTopContentTitleLength" runat="server" /><asp:HiddenField ID="vendorTopContentTitleLengthHiddenVal" runat="server" /></td></tr>
</table>
