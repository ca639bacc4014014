<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignContentEditor" MasterPageFile="~/MasterPage.master" Title="Content Editor" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy" runat="server">
        <Services><asp:ServiceReference Path="~/Services/BulkEmailWebService.asmx" /></Services>
    </asp:ScriptManagerProxy>
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <p><asp:HyperLink ID="lnkBack" runat="server" /></p>
    <asp:HiddenField ID="hdnArticleSpecificCssClasses" runat="server" />
    <p>Pane <asp:DropDownList ID="ddlPane" runat="server" />
        Content group <asp:DropDownList ID="ddlCodeSnippets" runat="server" /> <button type="button" id="insertSnippet">Insert</button></p>
    <asp:HiddenField ID="hdnPaneContent" runat="server" />
    <p><textarea id="paneContent" rows="20" cols="100"></textarea></p>
    <p><button type="button" id="savePaneContent">Save</button> <span id="paneContentStatus"></span></p>
    <script src="<%= ResolveUrl("~/Js/CampaignContentEditor.js") %>" type="text/javascript"></script>
</asp:Content>
