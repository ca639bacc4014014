<%@ Control Language="C#" Inherits="EvlaRix.Platform.Currency.CurrencyEditor" %>
<table>
    <tr><td>Description</td><td>
        <asp:TextBox ID="txtDescription" runat="server" />
        <asp:RequiredFieldValidator ID="rfvDescription" runat="server" ControlToValidate="txtDescription" ErrorMessage="Description required." Display="Dynamic" />
    </td></tr>
    <tr><td>Local symbol</td><td>
        <asp:TextBox ID="txtLocalSymbol" runat="server" />
        <asp:RequiredFieldValidator ID="refLocalSymbol" runat="server" ControlToValidate="txtLocalSymbol" ErrorMessage="Local symbol required." Display="Dynamic" />
    </td></tr>
    <tr><td>International symbol</td><td>
        <asp:TextBox ID="txtInternationalSymbol" runat="server" />
        <asp:RequiredFieldValidator ID="refInternationalSymbol" runat="server" ControlToValidate="txtInternationalSymbol" ErrorMessage="International symbol required." Display="Dynamic" />
    </td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkCurrencyEnabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
</table>
<p>
    Country: <asp:DropDownList ID="ddlCountryList" runat="server" />
    <asp:RequiredFieldValidator ID="rfvCountryList" runat="server" ControlToValidate="ddlCountryList" ValidationGroup="country" ErrorMessage="Choose a country." Display="Dynamic" />
    <asp:CheckBox ID="chkPrimary" runat="server" Text="Primary" />
    <asp:Button ID="btnAddAssociate" runat="server" Text="Add country" OnClick="btnAddAssociate_Click" ValidationGroup="country" />
</p>
<asp:GridView ID="gvCountryToCurrency" runat="server" AutoGenerateColumns="false" EmptyDataText="No countries."
    OnRowDataBound="gvCountryToCurrency_RowDataBound" OnRowCommand="gvCountryToCurrency_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Country"><ItemTemplate><asp:Label ID="lblCountryName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:CheckBoxField DataField="Primary" HeaderText="Primary" />
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
