<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ClickthroughDetail" %>
<asp:GridView ID="gvClickthrough" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="The site has no clickthrough actions."
    OnRowDataBound="gvClickthrough_RowDataBound" OnRowCommand="gvClickthrough_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Clickthrough"><ItemTemplate><asp:Literal ID="ltlActionTitle" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="URLs">
            <ItemTemplate>
                <asp:PlaceHolder ID="phUrlLocations" runat="server" />
                <asp:HyperLink ID="lnkAddLocation" runat="server" Text="Add URL" CssClass="aDialog" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
