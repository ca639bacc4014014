<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.OfficeSetupSettings" %>
<table class="form">
    <tr><th>Lead Type</th><td><asp:DropDownList ID="ddlLeadTypeList" runat="server" /><asp:HiddenField ID="hdnLeadTypeList" runat="server" /></td></tr>
    <tr><th>Display Vendor Description</th><td><asp:CheckBox ID="chkDisplayVendorDescription" runat="server" /><asp:HiddenField ID="hdnDisplayVendorDescription" runat="server" /></td></tr>
    <tr><th>Dv Show Description Length</th><td><div id="dvShowDescriptionLength" runat="server"></div></td></tr>
    <tr><th>Description Length</th><td><asp:TextBox ID="txtDescriptionLength" runat="server" /><asp:CompareValidator ID="cpvTruncateLength" runat="server" ControlToValidate="txtDescriptionLength" ErrorMessage="Enter a valid description length." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /><asp:HiddenField ID="hdnDescriptionLength" runat="server" /></td></tr>
    <tr><th>Div1</th><td><div id="Div1" runat="server"></div></td></tr>
    <tr><th>Display Vendor Logo</th><td><asp:CheckBox ID="chkDisplayVendorLogo" runat="server" /><asp:HiddenField ID="hdnDisplayVendorLogo" runat="server" /></td></tr>
    <tr><th>Dv Show Vendor Thumb Img Size</th><td><div id="dvShowVendorThumbImgSize" runat="server"></div></td></tr>
    <tr><th>Thumbnail Image Size</th><td><asp:DropDownList ID="ddlThumbnailImageSize" runat="server" /><asp:HiddenField ID="hdnThumbnailImageSize" runat="server" /></td></tr>
    <tr><th>Display Mode</th><td><asp:DropDownList ID="ddlDisplayMode" runat="server" /><asp:HiddenField ID="hdnDisplayMode" runat="server" /></td></tr>
    <tr><th>Lead Page Url</th><td><asp:TextBox ID="txtLeadPageUrl" runat="server" /><asp:HiddenField ID="hdnLeadPageUrl" runat="server" /></td></tr>
    <tr><th>Lead Submit</th><td><asp:TextBox ID="txtLeadSubmitButton" runat="server" /><asp:HiddenField ID="hdnLeadSubmitButton" runat="server" /></td></tr>
</table>
