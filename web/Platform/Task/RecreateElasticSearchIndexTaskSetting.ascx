<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.RecreateElasticSearchIndexTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
    <tr><th>Thread size</th><td><asp:TextBox ID="txtThreadSize" runat="server" /></td></tr>
    <tr><th>Node</th><td><asp:TextBox ID="txtNode" runat="server" /></td></tr>
    <tr><th>Update indexed content table</th><td><asp:CheckBox ID="chkUpdateIndexedContentTable" runat="server" /></td></tr>
    <tr><th>Disable legacy indexer</th><td><asp:CheckBox ID="disableLegacyIndexerChkBox" runat="server" /></td></tr>
    <tr><th>Recreate product index</th><td><asp:CheckBox ID="recreateProductIndex" runat="server" /></td></tr>
    <tr><th>Recreate article index</th><td><asp:CheckBox ID="recreateArticleIndex" runat="server" /></td></tr>
    <tr><th>Recreate vendor index</th><td><asp:CheckBox ID="recreateVendorIndex" runat="server" /></td></tr>
    <tr><th>Recreate forum index</th><td><asp:CheckBox ID="recreateForumIndex" runat="server" /></td></tr>
</table>
