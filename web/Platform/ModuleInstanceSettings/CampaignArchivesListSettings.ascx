<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.CampaignArchivesListSettings" %>
<table class="form">
    <tr><th>Site</th><td><asp:DropDownList ID="ddlSites" runat="server" AutoPostBack="true" CausesValidation="false" OnSelectedIndexChanged="ddlSites_SelectedIndexChange" /></td></tr>
    <tr><th>Bulk E-mail Type</th><td><asp:DropDownList ID="ddlBulkEmailTypes" runat="server" /><asp:Button ID="btnAddBulkEmailType" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddBulkEmailType_Click" /></td></tr>
    <tr><th></th><td><asp:ListBox ID="lbBulkEmailTypes" runat="server" Rows="5" /><asp:Button ID="btnDeleteBulkEmailType" runat="server" Text="Delete" CausesValidation="false" OnClick="btnDeleteBulkEmailType_Click" /><asp:HiddenField ID="hdnBulkEmailTypesSettingId" runat="server" /></td></tr>
    <tr><th>User Specific Only</th><td><asp:CheckBox ID="chkIsUserSpecific" runat="server" /><asp:HiddenField ID="hdnIsUserSpecificSettingId" runat="server" /></td></tr>
    <tr><th>Enable Sorting</th><td><asp:CheckBox ID="chkEnableSorting" runat="server" /><asp:HiddenField ID="hdnEnableSorting" runat="server" /></td></tr>
    <tr><th>Enable Filtering</th><td><asp:CheckBox ID="chkEnableFiltering" runat="server" /><asp:HiddenField ID="hdnEnableFiltering" runat="server" /></td></tr>
    <tr><th>Page Size</th><td><asp:TextBox ID="txtPageSize" runat="server" /><asp:HiddenField ID="hdnPageSize" runat="server" /><asp:RequiredFieldValidator ID="rfvPageSize" runat="server" ControlToValidate="txtPageSize" ErrorMessage="Enter the page size." Display="Dynamic" /><asp:CompareValidator ID="cpvPageSize" runat="server" ControlToValidate="txtPageSize" ErrorMessage="Enter a valid page size." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /></td></tr>
</table>
