<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.PrebuiltGuidedBrowseIndexSettings" %>
<table class="form">
    <tr><th>Page Module</th><td><asp:DropDownList ID="pageModuleList" runat="server" /><asp:HiddenField ID="hdnPageModuleList" runat="server" /></td></tr>
    <tr><th>Provider Condition Type</th><td><asp:DropDownList ID="providerConditionType" runat="server" /><asp:HiddenField ID="hdnProviderConditionType" runat="server" /></td></tr>
</table>
