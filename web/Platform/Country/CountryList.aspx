<%@ Page Language="C#" Inherits="EvlaRix.Platform.Country.CountryList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Countries</h1>
    <asp:GridView ID="gvCountryList" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvCountryList_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Country" />
            <asp:BoundField DataField="CultureName" HeaderText="Culture" />
            <asp:TemplateField HeaderText="Currencies"><ItemTemplate><asp:Label ID="lblCurrency" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
