<%@ Page Language="C#" Inherits="EvlaRix.Platform.CacheManager" MasterPageFile="~/MasterPage.master" Title="Cache Manager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Cache Manager</h1>
    <table class="form">
        <tr><th>Data cache</th><td><asp:Button ID="btnClearCache" runat="server" Text="Clear data cache" OnClick="btnClearCache_Click" /></td></tr>
        <tr><th>Minifier output</th><td><asp:Button ID="btnClearMinifierOutputCache" runat="server" Text="Clear output cache" OnClick="btnClearMinifierOutputCache_Click" /></td></tr>
        <tr><th>Temporary files</th><td><asp:Button ID="btnClearTemporaryFolder" runat="server" Text="Clear temporary files" OnClick="btnClearTemporaryFolder_Click" /></td></tr>
        <tr><th>Output cache expiration key</th><td><asp:Button ID="btnRegenerate" runat="server" Text="Regenerate" OnClick="btnRegenerate_Click" /></td></tr>
        <tr><th>Site map builder of this site</th><td><asp:Button ID="btnRemoveSiteMapBuilder" runat="server" Text="Remove" OnClick="btnRemoveSiteMapBuilder_Click" /></td></tr>
        <tr><th>Site map builders</th><td><asp:Button ID="btnClearSiteMapBuilders" runat="server" Text="Clear all" OnClick="btnClearSiteMapBuilders_Click" /></td></tr>
    </table>
</asp:Content>
