<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.ArticleArchiveTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
</table>
