<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.AnchorLinkContainerSettings" %>
<table class="form">
    <tr><th>Display Title Check</th><td><asp:CheckBox ID="displayTitleCheck" runat="server" /><asp:HiddenField ID="displayTitleHidden" runat="server" /></td></tr>
    <tr><th>Display First Module Title Check</th><td><asp:CheckBox ID="displayFirstModuleTitleCheck" runat="server" /><asp:HiddenField ID="displayFirstModuleTitleHidden" runat="server" /></td></tr>
    <tr><th>Schema Type</th><td><asp:DropDownList ID="schemaTypeDropdown" runat="server" /><asp:HiddenField ID="schemaTypeHidden" runat="server" /></td></tr>
</table>
