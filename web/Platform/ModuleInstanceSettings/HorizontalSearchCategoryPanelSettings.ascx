<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.HorizontalSearchCategoryPanelSettings" %>
<table class="form">
    <tr><th>Disable Localization</th><td><asp:CheckBox ID="chkDisableLocalization" runat="server" /><asp:HiddenField ID="hdnDisableLocalization" runat="server" /></td></tr>
    <tr><th>Enable Progressive</th><td><asp:CheckBox ID="enableProgressive" runat="server" /><asp:HiddenField ID="enableProgressiveHidden" runat="server" /></td></tr>
    <tr><th>Page Module</th><td><asp:DropDownList ID="pageModuleList" runat="server" /><asp:HiddenField ID="hdnPageModuleList" runat="server" /></td></tr>
    <tr><th>Provider Condition Type</th><td><asp:DropDownList ID="providerConditionType" runat="server" /><asp:HiddenField ID="hdnProviderConditionType" runat="server" /></td></tr>
</table>
