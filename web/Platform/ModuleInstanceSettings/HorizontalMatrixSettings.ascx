<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.HorizontalMatrixSettings" %>
<table class="form">
    <tr><th>Truncate Length</th><td><asp:TextBox ID="txtTruncateLength" runat="server" /><asp:CompareValidator ID="cpvTruncateLength" runat="server" ControlToValidate="txtTruncateLength" ErrorMessage="Enter a valid truncate length." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /><asp:HiddenField ID="hdnTruncateLength" runat="server" /></td></tr>
    <tr><th>Display Catalog Number</th><td><asp:CheckBox ID="chkDisplayCatalogNumber" runat="server" /><asp:HiddenField ID="hdnDisplayCatalogNumber" runat="server" /></td></tr>
    <tr><th>Thumbnail Image Size</th><td><asp:DropDownList ID="ddlThumbnailImageSize" runat="server" /><asp:HiddenField ID="hdnThumbnailImageSize" runat="server" /></td></tr>
</table>
