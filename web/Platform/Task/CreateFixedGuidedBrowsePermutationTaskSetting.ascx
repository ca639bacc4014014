<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.CreateFixedGuidedBrowsePermutationTaskSetting" %>
<table class="form">
    <tr><th>Build all</th><td><asp:CheckBox ID="buildAll" runat="server" /></td></tr>
</table>
