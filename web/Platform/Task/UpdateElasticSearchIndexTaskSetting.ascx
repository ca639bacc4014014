<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.UpdateElasticSearchIndexTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
    <tr><th>Node</th><td><asp:TextBox ID="txtNode" runat="server" /></td></tr>
    <tr><th>Retry count</th><td><asp:TextBox ID="txtRetryCount" runat="server" /></td></tr>
    <tr><th>Thread size</th><td><asp:TextBox ID="threadSize" runat="server" /></td></tr>
</table>
