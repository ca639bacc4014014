<%@ Control Language="C#" Inherits="EvlaRix.Controls.ContentLeadActionLocationControl" %>
<table class="form">
    <tr>
        <td><asp:RadioButton ID="rdbRegion" runat="server" GroupName="locationType" Text="Region:" Checked="true" /></td>
        <td><asp:DropDownList ID="ddlRegion" runat="server" /> <asp:CheckBox ID="chkExcludeRegion" runat="server" Text="Exclude" /></td>
    </tr>
    <tr>
        <td><asp:RadioButton ID="rdbCountry" runat="server" GroupName="locationType" Text="Country:" /></td>
        <td><asp:DropDownList ID="ddlCountry" runat="server" /> <asp:CheckBox ID="chkExcludeCountry" runat="server" Text="Exclude" /></td>
    </tr>
</table>
<asp:Button ID="btnAddLocation" runat="server" Text="Add Location" OnClick="btnAddLocation_Click" CausesValidation="false" />
<asp:GridView ID="locations" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="All locations."
    OnRowDataBound="locations_RowDataBound" OnRowCommand="locations_RowCommand">
    <Columns>
        <asp:BoundField DataField="LocationType" HeaderText="Type" />
        <asp:TemplateField HeaderText="Location"><ItemTemplate><asp:Label ID="lblLocationName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:CheckBoxField DataField="Exclude" HeaderText="Exclude" />
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteLocation" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
