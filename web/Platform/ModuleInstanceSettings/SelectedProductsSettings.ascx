<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.SelectedProductsSettings" %>
<table class="form">
    <tr><th>Header</th><td><asp:TextBox ID="txtHeader" runat="server" /><asp:HiddenField ID="hdnHeader" runat="server" /></td></tr>
    <tr><th>Prompt Text</th><td><asp:TextBox ID="promptText" runat="server" /><asp:HiddenField ID="promptHidden" runat="server" /></td></tr>
    <tr><th>Enable Clear All</th><td><asp:CheckBox ID="enableClearAllButton" runat="server" /><asp:HiddenField ID="enableClearAllHidden" runat="server" /></td></tr>
</table>
