<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProductDetailSettings" %>
<table class="form">
    <tr><th>Enable Links</th><td><asp:CheckBox ID="chkEnableLinks" runat="server" /><asp:HiddenField ID="hdnEnableLinks" runat="server" /></td></tr>
    <tr><th>Separate Window</th><td><asp:CheckBox ID="chkSeparateWindow" runat="server" /><asp:HiddenField ID="hdnSeparateWindow" runat="server" /></td></tr>
</table>
