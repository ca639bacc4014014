<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.ArchiveSolutionProductSyncTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
</table>
