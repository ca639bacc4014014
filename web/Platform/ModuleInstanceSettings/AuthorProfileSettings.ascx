<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.AuthorProfileSettings" %>
<table class="form">
    <tr><th>Redirect Url</th><td><asp:TextBox ID="txtRedirectUrl" runat="server" /><asp:HiddenField ID="hdnredirectUrl" runat="server" /></td></tr>
    <tr><th>Description Max Words</th><td><asp:TextBox ID="txtDescMaxChars" runat="server" /><asp:HiddenField ID="hdnDescMaxChars" runat="server" /></td></tr>
    <tr><th>Image Size</th><td><asp:DropDownList ID="thumbnailSizeDropdown" runat="server"><asp:ListItem Text="- Select -" Value="0" /></asp:DropDownList><asp:HiddenField ID="thumbnailSizeHidden" runat="server" /></td></tr>
    <tr><th>Author Display Settings</th><td><asp:DropDownList ID="ddlAuthorDisplaySetting" runat="server" /><asp:Button ID="btnAddDisplaySettings" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddDisplaySettings_Click" /></td></tr>
    <tr><th></th><td><asp:ListBox ID="lstAuthorDisplaySetting" runat="server" Rows="6" /><asp:Button ID="btnMoveUp" runat="server" Text="Up" CausesValidation="false" OnClick="btnMoveUp_Click" /><asp:Button ID="btnMoveDown" runat="server" Text="Down" CausesValidation="false" OnClick="btnMoveDown_Click" /><asp:Button ID="btnRemove" runat="server" Text="Remove" CausesValidation="false" OnClick="btnRemove_Click" /><asp:HiddenField ID="authorDisplaySettingHidden" runat="server" /></td></tr>
</table>
