<%@ Page Language="C#" Inherits="EvlaRix.Platform.SiteConfiguration" MasterPageFile="~/MasterPage.master" Title="Site Configuration" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" Text="Site Configuration" /></h1>
    <h2>Admin application</h2>
    <table class="form">
        <tr><th>Version</th><td><asp:Literal ID="ltlAdminAppVersion" runat="server" /></td></tr>
        <tr><th>Build date</th><td><asp:Literal ID="ltlAdminAppBuildDate" runat="server" /></td></tr>
        <tr><th>Database</th><td><asp:Literal ID="ltlAdminDbName" runat="server" /></td></tr>
        <tr><th>Database version</th><td><asp:Literal ID="ltlDbVersion" runat="server" /></td></tr>
        <tr><th>Database modified</th><td><asp:Literal ID="ltlDbModified" runat="server" /></td></tr>
        <tr><th>Cache enabled</th><td><asp:Literal ID="ltlAdminCacheEnabled" runat="server" /></td></tr>
        <tr><th>Remote cache</th><td><asp:HyperLink ID="lnkRemoteCacheURL" runat="server" /></td></tr>
        <tr><th>Elasticsearch</th><td><asp:Literal ID="esServerUrlAdmin" runat="server" /></td></tr>
        <tr><th>Scheduler service</th><td><asp:Literal ID="schedulerServiceServer" runat="server" /></td></tr>
    </table>
    <h2>Public application</h2>
    <table class="form">
        <tr><th>Version</th><td><asp:Literal ID="ltlPublicAppVersion" runat="server" /></td></tr>
        <tr><th>Build date</th><td><asp:Literal ID="ltlPublicBuildDate" runat="server" /></td></tr>
        <tr><th>Database</th><td><asp:Literal ID="ltlPublicDbName" runat="server" /></td></tr>
        <tr><th>Cache enabled</th><td><asp:Literal ID="ltlPublicCacheEnabled" runat="server" /></td></tr>
        <tr><th>SMTP</th><td><asp:Literal ID="ltlPublicSmtp" runat="server" /></td></tr>
        <tr><th>Elasticsearch</th><td><asp:Literal ID="esServerUrl" runat="server" /></td></tr>
    </table>
</asp:Content>
