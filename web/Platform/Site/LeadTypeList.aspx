<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.LeadTypeList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Lead types <asp:Label ID="lblTitle" runat="server" /></h1>
    <p><asp:HyperLink ID="lnkAddLeadType" runat="server" CssClass="aDialog" Text="Add lead type" /></p>
    <asp:GridView ID="gvLeadTypes" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No lead types."
        OnRowDataBound="gvLeadTypes_RowDataBound" OnRowCommand="gvLeadTypes_RowCommand">
        <Columns>
            <asp:BoundField HeaderText="Lead type" DataField="Title" />
            <asp:BoundField HeaderText="Name" DataField="Name" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEditLeadType" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkField" runat="server" Text="Fields" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Form">
                <ItemTemplate>
                    <asp:HyperLink ID="lnkDesign" runat="server" Text="Design" />
                    <asp:LinkButton ID="lnkImport" runat="server" Text="Import" />
                    <asp:HyperLink ID="lnkView" runat="server" Text="View" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Form for logged-in users">
                <ItemTemplate>
                    <asp:HyperLink ID="lnkDesignForLoggedUsers" runat="server" Text="Design" />
                    <asp:LinkButton ID="lnkImportForLoggedUsers" runat="server" Text="Import" />
                    <asp:HyperLink ID="lnkViewForLoggedUsers" runat="server" Text="View" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Confirmation e-mail">
                <ItemTemplate>
                    <asp:HyperLink ID="editConfirmationTemplate" runat="server" Text="Edit" />
                    <asp:LinkButton ID="viewConfirmationTemplate" runat="server" CommandName="viewConfirmation" Text="View" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <h2><asp:Label ID="lblClickThrough" runat="server" Text="Clickthrough types" /></h2>
    <p><asp:HyperLink ID="lnkClickthroughType" runat="server" CssClass="aDialog" Text="Add clickthrough type" /></p>
    <asp:GridView ID="gvClickthrough" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No clickthrough types."
        OnRowDataBound="gvClickthrough_RowDataBound" OnRowCommand="gvClickthrough_RowCommand">
        <Columns>
            <asp:BoundField HeaderText="Clickthrough type" DataField="Title" />
            <asp:BoundField HeaderText="Name" DataField="Name" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEditClickThrough" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <script src="<%= ResolveUrl("~/Js/LeadTypeList.js") %>" type="text/javascript"></script>
</asp:Content>
