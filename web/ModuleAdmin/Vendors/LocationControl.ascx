<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.LocationControl" %>
<table class="form">
    <tr>
        <td><asp:RadioButton ID="rdbRegion" runat="server" GroupName="locationType" Text="Region:" Checked="true" /></td>
        <td><asp:DropDownList ID="ddlRegion" runat="server" /> <asp:CheckBox ID="chkExcludeRegion" runat="server" Text="Exclude" /></td>
    </tr>
    <tr>
        <td><asp:RadioButton ID="rdbCountry" runat="server" GroupName="locationType" Text="Country:" /></td>
        <td><asp:DropDownList ID="ddlCountry" runat="server" /> <asp:CheckBox ID="chkExcludeCountry" runat="server" Text="Exclude" /></td>
    </tr>
    <tr>
        <td><asp:RadioButton ID="rdbState" runat="server" GroupName="locationType" Text="State of:" Visible="false" /></td>
        <td><asp:DropDownList ID="ddlStateCountry" runat="server" Visible="false" /> <asp:CheckBox ID="chkExcludeState" runat="server" Text="Exclude" Visible="false" /></td>
    </tr>
</table>
<asp:Button ID="btnAddLocation" runat="server" Text="Add Location" OnClick="btnAddLocation_Click" CausesValidation="false" />
<asp:HiddenField ID="hdnAddLocation" runat="server" />
<p><asp:CheckBox ID="chkUpdateAllProducts" runat="server" Text="Give all the vendor's products these locations" /></p>
<asp:GridView ID="gvLocation" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvLocation_RowDataBound" OnRowCommand="gvLocation_RowCommand">
    <Columns>
        <asp:BoundField DataField="LocationType" HeaderText="Type" />
        <asp:TemplateField HeaderText="Location"><ItemTemplate><asp:Label ID="lblLocationName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:CheckBoxField DataField="Exclude" HeaderText="Excluded" />
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteLocation" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
