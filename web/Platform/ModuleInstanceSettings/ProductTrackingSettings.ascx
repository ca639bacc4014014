<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProductTrackingSettings" %>
<table class="form">
    <tr><th>Allowed Url</th><td><asp:TextBox ID="txtAllowedUrl" runat="server" /><asp:Button ID="btnAddUrl" runat="server" Text="Add Url" CausesValidation="false" OnClick="btnAddUrl_Click" /></td></tr>
    <tr><th>Urls</th><td><asp:ListBox ID="lstUrls" runat="server" Rows="5" /><asp:Button ID="btnRemoveUrl" runat="server" Text="Remove Url" CausesValidation="false" OnClick="btnRemoveUrl_Click" /><asp:HiddenField ID="hdnAllowedUrls" runat="server" /></td></tr>
</table>
