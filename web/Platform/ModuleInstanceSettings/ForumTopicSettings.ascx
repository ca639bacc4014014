<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ForumTopicSettings" %>
<table class="form">
    <tr><th>Enable Topic Suggestion</th><td><asp:CheckBox ID="EnableTopicSuggestion" runat="server" /><asp:HiddenField ID="hdnEnableTopicSuggestion" runat="server" /></td></tr>
    <tr><th>Synopsis Length</th><td><asp:TextBox ID="synopsisLength" runat="server" /><asp:HiddenField ID="hdnSynopsisLength" runat="server" /></td></tr>
</table>
