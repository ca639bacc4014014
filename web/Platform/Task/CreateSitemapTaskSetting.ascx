<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.CreateSitemapTaskSetting" %>
<table class="form">
    <tr><th>Sitemap folder</th><td><asp:TextBox ID="txtSiteMapFolder" runat="server" /></td></tr>
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
    <tr><th>Urls per sitemap file</th><td><asp:TextBox ID="txtUrlsPerSiteMapFile" runat="server" /> <asp:CompareValidator ID="cvUrlsPerSiteMapFile" runat="server" ControlToValidate="txtUrlsPerSiteMapFile" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>Compression on</th><td><asp:CheckBox ID="chkCompressionOn" runat="server" /></td></tr>
</table>
