<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.OasAdvertisementSettings" %>
<table class="form">
    <tr><th>Position</th><td><asp:Literal ID="ltlPosition" runat="server" /></td></tr>
    <tr><th>Position</th><td><asp:TextBox ID="txtPosition" runat="server" /><asp:HiddenField ID="hdnPosition" runat="server" /></td></tr>
</table>
