<%@ Control Language="C#" Inherits="EvlaRix.Platform.Country.CountryEditor" %>
<p>
    Culture name: <asp:TextBox ID="txtCultureName" runat="server" />
    <asp:Button ID="btnSaveCulture" runat="server" Text="Save culture" OnClick="btnSaveCulture_Click" CausesValidation="false" />
</p>
<p>
    Currency: <asp:DropDownList ID="ddlCurrencyValue" runat="server" />
    <asp:CheckBox ID="chkPrimary" runat="server" Text="Primary" />
    <asp:Button ID="btnAddCurrency" runat="server" Text="Add currency" OnClick="btnAddCurrency_Click" CausesValidation="false" />
</p>
<asp:GridView ID="gvCountryToCurrency" runat="server" AutoGenerateColumns="false" EmptyDataText="No currencies."
    OnRowDataBound="gvCountryToCurrency_RowDataBound" OnRowCommand="gvCountryToCurrency_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Currency"><ItemTemplate><asp:Label ID="lblDescription" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:CheckBoxField DataField="Primary" HeaderText="Primary" />
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteAssosiation" Text="Delete" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
