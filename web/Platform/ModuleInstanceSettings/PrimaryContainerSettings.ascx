<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.PrimaryContainerSettings" %>
<table class="form">
    <tr><th>Display Title</th><td><asp:CheckBox ID="chkDisplayTitle" runat="server" /><asp:HiddenField ID="hdnDisplayTitle" runat="server" /></td></tr>
    <tr><th>Display First Module Title</th><td><asp:CheckBox ID="chkDisplayFirstModuleTitle" runat="server" /><asp:HiddenField ID="hdnDisplayFirstModuleTitle" runat="server" /></td></tr>
    <tr><th>Schema Type</th><td><asp:DropDownList ID="schemaType" runat="server" /><asp:HiddenField ID="schemaTypeHidden" runat="server" /></td></tr>
</table>
