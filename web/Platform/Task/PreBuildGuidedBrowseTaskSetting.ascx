<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.PrebuildGuidedBrowseTaskSetting" %>
<table class="form">
    <tr><th>Guided browse ids</th><td><asp:TextBox ID="txtGuidedBrowseIds" runat="server" /></td></tr>
    <tr><th>Fixed guided browse ids</th><td><asp:TextBox ID="txtFixedGuidedBrowseIds" runat="server" /></td></tr>
    <tr><th>Build new and changed only</th><td><asp:CheckBox ID="buildNewAndChanged" runat="server" /></td></tr>
</table>
