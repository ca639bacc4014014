<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorCurrencyLocationsControl" %>
<table class="form">
    <tr>
        <td><asp:RadioButton ID="rdbRegion" runat="server" GroupName="locationType" Text="Region:" Checked="true" /></td>
        <td><asp:DropDownList ID="ddlRegion" runat="server" /></td>
    </tr>
    <tr>
        <td><asp:RadioButton ID="rdbCountry" runat="server" GroupName="locationType" Text="Country:" /></td>
        <td><asp:DropDownList ID="ddlCountry" runat="server" /></td>
    </tr>
    <tr>
        <td><asp:RadioButton ID="rdbState" runat="server" GroupName="locationType" Text="State of:" Visible="false" /></td>
        <td><asp:DropDownList ID="ddlStateCountry" runat="server" Visible="false" /> <asp:CheckBox ID="chkExcludeState" runat="server" Text="Exclude" Visible="false" /></td>
    </tr>
    <tr><td>Currency</td><td><asp:DropDownList ID="ddlCurrency" runat="server" /></td></tr>
</table>
<asp:Button ID="btnAddCurrencyLocation" runat="server" Text="Add Currency Location" OnClick="btnAddCurrencyLocation_Click" CausesValidation="false" />
<asp:HiddenField ID="hdnAddCurrencyLocation" runat="server" />
<p><asp:CheckBox ID="chkUpdateAllProducts" runat="server" Text="Give all the vendor's products these currency locations" /></p>
<asp:GridView ID="gvVendorCurrencyLocation" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvVendorCurrencyLocation_RowDataBound" OnRowCommand="gvVendorCurrencyLocation_RowCommand">
    <Columns>
        <asp:BoundField DataField="LocationType" HeaderText="Type" />
        <asp:TemplateField HeaderText="Location"><ItemTemplate><asp:Label ID="lblLocationName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Currency"><ItemTemplate><asp:Label ID="lblCurrency" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteCurrencyLocation" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
