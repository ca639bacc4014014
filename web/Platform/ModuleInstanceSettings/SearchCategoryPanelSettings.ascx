<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.SearchCategoryPanelSettings" %>
<table class="form">
    <tr><th>Disable Localization</th><td><asp:CheckBox ID="chkDisableLocalization" runat="server" /><asp:HiddenField ID="hdnDisableLocalization" runat="server" /></td></tr>
    <tr><th>Enable Progressive</th><td><asp:CheckBox ID="enableProgressive" runat="server" /><asp:HiddenField ID="enableProgressiveHidden" runat="server" /></td></tr>
    <tr><th>Applied Filters</th><td><asp:CheckBox ID="chkAppliedFilters" runat="server" /><asp:HiddenField ID="hdnAppliedFilters" runat="server" /></td></tr>
    <tr><th>Content Type</th><td><asp:DropDownList ID="contentTypeList" runat="server" /><asp:RequiredFieldValidator ID="contentTypeListValidator" runat="server" ControlToValidate="contentTypeList" ErrorMessage="Enter a valid content type." Display="Dynamic" /><asp:HiddenField ID="hdnContentType" runat="server" /></td></tr>
</table>
