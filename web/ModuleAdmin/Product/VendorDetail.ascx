<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.VendorDetail" %>
<p><asp:HyperLink ID="lnkAddVendor" runat="server" Text="Add Vendor" CssClass="aDialog" /></p>
<asp:GridView ID="gvVendors" runat="server" EnableViewState="false" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No vendors associated."
    OnRowDataBound="gvVendors_RowDataBound" OnRowCommand="gvVendors_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><%# Eval("Vendor.Id") %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Vendor"><ItemTemplate><asp:Literal ID="ltlVendor" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Manufacturer"><ItemTemplate><%# (bool)Eval("ProductVendor.IsManufacturer") ? "Yes" : "No" %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Seller"><ItemTemplate><%# (bool)Eval("ProductVendor.IsSeller") ? "Yes" : "No" %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><%# (bool)Eval("ProductVendor.Enabled") ? "Yes" : "No" %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Prices">
            <ItemTemplate>
                <asp:HyperLink ID="lnkAddPrice" runat="server" Text="Add Price" CssClass="aDialog" />
                <asp:PlaceHolder ID="phPrice" runat="server" />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="DeleteVendorAssociation" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
