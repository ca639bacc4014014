<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.LeadActionLocation" %>
<asp:GridView ID="leadActionsGrid" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="The site has no lead actions."
    OnRowDataBound="leadActionsGrid_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Lead Action"><ItemTemplate><asp:Literal ID="actionTitleLiteral" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Locations">
            <ItemTemplate>
                <asp:PlaceHolder ID="noLocations" runat="server" Visible="false">All locations <asp:HyperLink ID="addLocationsLink" runat="server" Text="Add Locations" CssClass="aDialog" /></asp:PlaceHolder>
                <asp:PlaceHolder ID="locations" runat="server" Visible="false"><asp:Label ID="locationsString" runat="server" /> <asp:HyperLink ID="editLink" runat="server" Text="Edit" CssClass="aDialog" /></asp:PlaceHolder>
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
