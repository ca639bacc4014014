<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorSettingTemplateActionLocation" %>
<asp:GridView ID="leadActionsGrid" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="leadActionsGrid_RowDataBound" EmptyDataText="The site has no lead types.">
    <Columns>
        <asp:TemplateField HeaderText="Action"><ItemTemplate><asp:Literal ID="actionTitleLiteral" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Locations">
            <ItemTemplate>
                <asp:PlaceHolder ID="noLocations" runat="server" Visible="false">All locations <asp:HyperLink ID="addLocationsLink" runat="server" Text="Add" CssClass="aDialog" /></asp:PlaceHolder>
                <asp:PlaceHolder ID="locations" runat="server" Visible="false"><asp:Label ID="locationsString" runat="server" /> <asp:HyperLink ID="editLink" runat="server" Text="Edit" CssClass="aDialog" /></asp:PlaceHolder>
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
