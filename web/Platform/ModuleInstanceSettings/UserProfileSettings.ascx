<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.UserProfileSettings" %>
<table class="form">
    <tr><th>User Fields</th><td><asp:DropDownList ID="ddlUserFields" runat="server" /><asp:Button ID="btnAddUserField" runat="server" Text="Add Field" CausesValidation="false" OnClick="btnAddUserField_Click" /><asp:HiddenField ID="hdnUserFieldsSettingId" runat="server" /></td></tr>
    <tr><th>Profile Fields</th><td><asp:ListBox ID="lbUserFields" runat="server" Rows="6" /><asp:Button ID="btnDeleteUserField" runat="server" Text="Remove Field" CausesValidation="false" OnClick="btnDeleteUserField_Click" /></td></tr>
</table>
