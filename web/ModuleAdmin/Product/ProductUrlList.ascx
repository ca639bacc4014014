<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductUrlList" %>
<p><asp:HyperLink ID="lnkAddUrl" runat="server" Text="Add URL" CssClass="aDialog" /></p>
<asp:GridView ID="gvProductUrl" runat="server" EnableViewState="false" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No URLs."
    OnRowCommand="gvProductUrl_RowCommand" OnRowDataBound="gvProductUrl_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Display Text"><ItemTemplate><asp:Label ID="lblUrlDisplayText" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="URL"><ItemTemplate><asp:Label ID="lblUrl" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Locations"><ItemTemplate><asp:PlaceHolder ID="phProductUrlLocation" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteUrl" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
