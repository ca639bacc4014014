<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProviderContainerSettings" %>
<table class="form">
    <tr><th>Display Title</th><td><asp:CheckBox ID="chkDisplayTitle" runat="server" /><asp:HiddenField ID="hdnDisplayTitle" runat="server" /></td></tr>
    <tr><th>Display First Module Title</th><td><asp:CheckBox ID="chkDisplayFirstModuleTitle" runat="server" /><asp:HiddenField ID="hdnDisplayFirstModuleTitle" runat="server" /></td></tr>
    <tr><th>Persist Item</th><td><asp:CheckBox ID="chkPersistItem" runat="server" /><asp:HiddenField ID="hdnPersistItem" runat="server" /></td></tr>
    <tr><th>Is Analytics Provider Container</th><td><asp:CheckBox ID="isAnalyticsProviderContainerCheckBox" runat="server" /><asp:HiddenField ID="isAnalyticsProviderHiddenField" runat="server" /></td></tr>
    <tr><th>Is Title Provider Container</th><td><asp:CheckBox ID="isTitleProviderContainerCheckBox" runat="server" /><asp:HiddenField ID="isTitleProviderContainerHiddenField" runat="server" /></td></tr>
    <tr><th>Schema Type</th><td><asp:DropDownList ID="schemaType" runat="server" /><asp:HiddenField ID="schemaTypeHidden" runat="server" /></td></tr>
</table>
