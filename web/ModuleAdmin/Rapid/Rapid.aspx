<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Rapid.Rapid" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Rapid" /></h1>
    <%-- The Rapid client (another program) runs here on the settings of the CONFIG script that the page writes: its API,
         token, this site and user, and the user's rights on its users. --%>
    <div id="rapidApp" data-version="<%= version %>">
        <p>The Rapid client manages its users and feeds with the settings below.</p>
        <pre id="rapidConfig"></pre>
    </div>
    <script type="text/javascript">
        document.getElementById('rapidConfig').appendChild(document.createTextNode(typeof CONFIG === 'undefined' ? '' : JSON.stringify(CONFIG, null, 2)));
    </script>
</asp:Content>
