<%@ Page Language="C#" Inherits="EvlaRix.Platform.Currency.CurrencyList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Currencies</h1>
    <p><asp:HyperLink ID="lnkAddCurrency" runat="server" CssClass="aDialog" Text="Add currency" /></p>
    <asp:GridView ID="gvCurrency" runat="server" AutoGenerateColumns="false" EmptyDataText="No currencies."
        OnRowDataBound="gvCurrency_RowDataBound" OnRowCommand="gvCurrency_RowCommand">
        <Columns>
            <asp:BoundField DataField="Description" HeaderText="Currency" />
            <asp:BoundField DataField="LocalSymbol" HeaderText="Local symbol" />
            <asp:BoundField DataField="InternationalSymbol" HeaderText="International symbol" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteCurrency" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
