<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.Price" %>
<p><asp:CheckBox ID="chkInheritFromVendorBucket" runat="server" Text="Inherit from the vendor's price groups" AutoPostBack="true" OnCheckedChanged="chkInheritFromVendorBucket_CheckedChanged" /></p>
<h3><asp:Label ID="lblType" runat="server" /></h3>
<asp:Panel ID="pnlCustom" runat="server">
<table class="form">
    <tr>
        <td><asp:RadioButton ID="rdbRegion" runat="server" GroupName="locationType" Checked="true" /><asp:Label ID="lblRegion" runat="server" Text="Region:" /></td>
        <td><asp:DropDownList ID="ddlRegion" runat="server" /> <asp:CheckBox ID="chkExcludeRegion" runat="server" Text="Exclude" /></td>
    </tr>
    <tr>
        <td><asp:RadioButton ID="rdbCountry" runat="server" GroupName="locationType" /><asp:Label ID="lblCountry" runat="server" Text="Country:" /></td>
        <td><asp:DropDownList ID="ddlCountry" runat="server" /> <asp:CheckBox ID="chkExcludeCountry" runat="server" Text="Exclude" /></td>
    </tr>
</table>
</asp:Panel>
<asp:Panel ID="pnlPriceGroup" runat="server">
    <asp:Label ID="lblPriceGroups" runat="server" Text="Price Group:" /> <asp:DropDownList ID="ddlPriceGroups" runat="server" />
</asp:Panel>
<p>
    <asp:Button ID="btnAddLocation" runat="server" Text="Add Location" OnClick="btnAddLocation_Click" CausesValidation="false" />
    <asp:Button ID="btnAddPriceGroup" runat="server" Text="Add Price Group" OnClick="btnAddPriceGroup_Click" CausesValidation="false" />
    <asp:Button ID="btnRemovePriceGroup" runat="server" Text="Remove Price Group" OnClick="btnRemovePriceGroup_Click" CausesValidation="false" />
</p>
<asp:GridView ID="gvLocation" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No locations."
    OnRowCommand="gvLocation_RowCommand" OnRowDataBound="gvLocation_RowDataBound">
    <Columns>
        <asp:BoundField DataField="LocationType" HeaderText="Type" />
        <asp:TemplateField HeaderText="Location"><ItemTemplate><asp:Label ID="lblLocationName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:CheckBoxField DataField="Exclude" HeaderText="Excluded" />
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><%# (bool)Eval("Enabled") ? "Yes" : "No" %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteLocation" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<table class="form">
    <tr><td>Currency</td><td><asp:DropDownList ID="ddlCurrency" runat="server" /> <asp:Label ID="lblCurrency" runat="server" /></td></tr>
    <tr><td>Price</td><td><asp:TextBox ID="txtPrice" runat="server" />
        <asp:RegularExpressionValidator ID="revPrice" runat="server" ControlToValidate="txtPrice" ValidationExpression="^\d+(\.\d{1,2})?$" ErrorMessage="Enter a price like 12.50." Display="Dynamic" /></td></tr>
</table>
