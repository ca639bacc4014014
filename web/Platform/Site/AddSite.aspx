<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.AddSite" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <asp:Panel ID="pnlEditSite" runat="server">
        <table class="form">
            <tr><th>Template</th><td><asp:DropDownList ID="ddlNewSiteTemplates" runat="server" /></td></tr>
            <tr><th>Site type</th><td><asp:DropDownList ID="ddlSiteType" runat="server" /></td></tr>
            <tr><th><asp:Label ID="lblSiteIdDisplay" runat="server" Text="Site id" /></th><td><asp:Label ID="lblSiteId" runat="server" /></td></tr>
            <tr><th><asp:Label ID="lblSiteName" runat="server" AssociatedControlID="txtSiteName" Text="Name" /></th>
                <td><asp:TextBox ID="txtSiteName" runat="server" />
                    <asp:RequiredFieldValidator ID="rfvSiteName" runat="server" ControlToValidate="txtSiteName" ErrorMessage="Enter the site's name." Display="Dynamic" /></td></tr>
            <tr><th><asp:Label ID="lblSiteCode" runat="server" AssociatedControlID="txtCode" Text="Code" /></th>
                <td><asp:TextBox ID="txtCode" runat="server" />
                    <asp:RequiredFieldValidator ID="rfvCode" runat="server" ControlToValidate="txtCode" ErrorMessage="Enter the site's code." Display="Dynamic" /></td></tr>
            <tr><th><asp:Label ID="lblSiteImage" runat="server" Text="Header image" /></th>
                <td><asp:Image ID="imgSite" runat="server" /> <asp:FileUpload ID="fuSiteImage" runat="server" /></td></tr>
            <tr><th><asp:Label ID="lblMediaUrl" runat="server" AssociatedControlID="txtMediaUrl" Text="Media url" /></th><td><asp:TextBox ID="txtMediaUrl" runat="server" /></td></tr>
            <tr><th>Enabled</th><td><asp:CheckBox ID="chkEnabledSite" runat="server" /></td></tr>
            <tr><th>HTTPS</th><td><asp:CheckBox ID="enableHttpsCheckbox" runat="server" /></td></tr>
            <tr><th>Article link image</th><td><asp:FileUpload ID="fuArticleLinkImage" runat="server" /></td></tr>
        </table>
        <p>
            <asp:HyperLink ID="lnkSiteParameter" runat="server" CssClass="aDialog" Text="Site parameters" />
            <asp:HyperLink ID="lnkActionList" runat="server" CssClass="aDialog" Text="Actions" />
        </p>
        <h2><asp:Label ID="lblHTTPHeader" runat="server" Text="HTTP aliases" /></h2>
        <asp:GridView ID="gvHttpAliasList" runat="server" AutoGenerateColumns="false" EmptyDataText="No HTTP aliases."
            OnRowDataBound="gvHttpAliasList_RowDataBound" OnRowCommand="gvHttpAliasList_RowCommand">
            <Columns>
                <asp:BoundField DataField="Id" HeaderText="Id" />
                <asp:BoundField DataField="HttpAliasName" HeaderText="Alias" />
                <asp:CheckBoxField DataField="IsPrimary" HeaderText="Primary" />
                <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkEditHttpAlias" runat="server" CssClass="aDialog" Text="Edit" />
                        <asp:LinkButton ID="lbtnDeleteHttpAlias" runat="server" CommandName="DeleteHttpAlias" Text="Delete" CausesValidation="false" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <p><asp:HyperLink ID="lnkAddHttpAlias" runat="server" CssClass="aDialog" Text="Add HTTP alias" /></p>
        <p>
            <asp:Button ID="btnEditSite" runat="server" Text="Edit" OnClick="btnEditSite_Click" CausesValidation="false" />
            <asp:Button ID="btnSaveSite" runat="server" Text="Save" OnClick="btnSaveSite_Click" />
            <asp:Button ID="btnCancelSite" runat="server" Text="Cancel" OnClick="btnCancelSite_Click" CausesValidation="false" />
        </p>
        <asp:Label ID="lblError" runat="server" EnableViewState="false" />
    </asp:Panel>
</asp:Content>
