<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.CleanupElasticSearchIndexTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="batchSize" runat="server" /></td></tr>
    <tr><th>For all products</th><td><asp:CheckBox ID="forAllProductsCheck" runat="server" /></td></tr>
</table>
