<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductUrl" %>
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
        <td><asp:RadioButton ID="rdbState" runat="server" GroupName="locationType" Text="State of:" /></td>
        <td><asp:DropDownList ID="ddlStateCountry" runat="server" /> <asp:CheckBox ID="chkExcludeState" runat="server" Text="Exclude" /></td>
    </tr>
</table>
<asp:Button ID="btnAddLocation" runat="server" Text="Add Location" OnClick="btnAddLocation_Click" CausesValidation="false" />
<asp:GridView ID="gvLocation" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No locations."
    OnRowCommand="gvLocation_RowCommand" OnRowDataBound="gvLocation_RowDataBound">
    <Columns>
        <asp:BoundField DataField="LocationType" HeaderText="Type" />
        <asp:TemplateField HeaderText="Location"><ItemTemplate><asp:Label ID="lblLocationName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:CheckBoxField DataField="Exclude" HeaderText="Excluded" />
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><%# (bool)Eval("Enabled") ? "Yes" : "No" %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteLocation" CausesValidation="false" /></ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<table class="form">
    <tr><td>Display Text</td><td><asp:TextBox ID="txtUrlDisplayText" runat="server" Columns="60" /></td></tr>
    <tr><td>URL</td><td><asp:TextBox ID="txtUrl" runat="server" Columns="60" />
        <asp:RegularExpressionValidator ID="revUrl" runat="server" ControlToValidate="txtUrl" ValidationExpression="^\S+$" ErrorMessage="Please enter a URL." Display="Dynamic" /></td></tr>
</table>
