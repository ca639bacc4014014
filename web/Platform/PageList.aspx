<%@ Page Language="C#" Inherits="EvlaRix.Platform.PageList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Site Pages</h1>
    <%-- The tree comes from AjaxService.GetOrganizedSitePages (Js/PageList.js); choosing a page enables Edit, Clone and Delete. --%>
    <div id="pageTree"></div>
    <asp:HiddenField ID="hdnPageId" runat="server" />
    <p>
        <asp:Button ID="btnAddPage" runat="server" Text="Add application page" OnClick="btnAddPage_Click" />
        <asp:Button ID="btnAddSpecificPage" runat="server" Text="Add site page" OnClick="btnAddSpecificPage_Click" />
        <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
        <asp:HyperLink ID="cloneButton" runat="server" CssClass="aDialog" Text="Clone" />
        <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" OnClientClick="return confirm('Delete the page and the pages under it?');" />
    </p>
    <script src="<%= ResolveUrl("~/Js/PageList.js") %>" type="text/javascript"></script>
</asp:Content>
