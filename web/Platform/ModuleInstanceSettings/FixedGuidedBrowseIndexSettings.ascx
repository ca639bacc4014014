<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.FixedGuidedBrowseIndexSettings" %>
<table class="form">
    <tr><th>Group By Type</th><td><asp:Literal ID="ltlGroupByType" runat="server" /></td></tr>
    <tr><th>Display All</th><td><asp:CheckBox ID="displayAll" runat="server" /><asp:HiddenField ID="hdnDisplayAll" runat="server" /></td></tr>
</table>
