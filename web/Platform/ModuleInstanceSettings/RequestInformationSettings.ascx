<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.RequestInformationSettings" %>
<table class="form">
    <tr><th>Size Extension</th><td><asp:DropDownList ID="ddlSizeExtension" runat="server" /><asp:HiddenField ID="hdnSizeExtension" runat="server" /></td></tr>
    <tr><th>Action</th><td><asp:DropDownList ID="ddlActionButton" runat="server" /><asp:HiddenField ID="hdnActionButton" runat="server" /></td></tr>
    <tr><th>Lead Form Popup</th><td><asp:CheckBox ID="chkLeadFormPopup" runat="server" /><asp:HiddenField ID="hdnLeadFormPopup" runat="server" /></td></tr>
</table>
