<%@ Page Language="C#" Inherits="EvlaRix.Platform.PageDesigner" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy" runat="server">
        <Services><asp:ServiceReference Path="~/Services/PageDesignerService.asmx" /></Services>
    </asp:ScriptManagerProxy>
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <p><asp:HyperLink ID="lnkBack" runat="server" Text="Back to the page" /></p>
    <div id="designer"></div>
    <script type="text/javascript">VP.Pages = { Designer: {} };</script>
    <script src="<%= ResolveUrl("~/Js/PageDesigner.js") %>" type="text/javascript"></script>
</asp:Content>
