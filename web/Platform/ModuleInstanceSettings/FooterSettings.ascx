<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.FooterSettings" %>
<table class="form">
    <tr><th>Footer Text</th><td><asp:TextBox ID="txtFooterText" runat="server" /><asp:HiddenField ID="hdnFooterText" runat="server" /></td></tr>
</table>
