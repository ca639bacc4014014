<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.TabContainerSettings" %>
<table class="form">
    <tr><th>Display Title</th><td><asp:CheckBox ID="chkDisplayTitle" runat="server" /><asp:HiddenField ID="hdnDisplayTitle" runat="server" /></td></tr>
    <tr><th>Display First Module Title</th><td><asp:CheckBox ID="chkDisplayFirstModuleTitle" runat="server" /><asp:HiddenField ID="hdnDisplayFirstModuleTitle" runat="server" /></td></tr>
    <tr><th>Persist Item</th><td><asp:CheckBox ID="chkPersistItem" runat="server" /><asp:HiddenField ID="hdnPersistItem" runat="server" /></td></tr>
    <tr><th>Schema Type</th><td><asp:DropDownList ID="schemaType" runat="server" /><asp:HiddenField ID="schemaTypeHidden" runat="server" /></td></tr>
    <tr><th>Vertical Headers</th><td><asp:CheckBox ID="chkVerticalHeaders" runat="server" OncheckedChange="chkVerticalHeaders_checkedChange" /><asp:HiddenField ID="hdnVerticalHeaders" runat="server" /></td></tr>
    <tr><th><asp:Label ID="lblHeaderQuote" runat="server" Text="Header Quote" /></th><td><asp:TextBox ID="txtHeaderQuote" runat="server" /><asp:HiddenField ID="hdnHeaderQuote" runat="server" /></td></tr>
</table>
