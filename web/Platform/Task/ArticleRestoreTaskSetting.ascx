<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.ArticleRestoreTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
</table>
