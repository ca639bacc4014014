<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.ProductCompletenessFactorsList" MasterPageFile="~/MasterPage.master" Title="Product Completeness Factors" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Product Completeness Factors</h1>
    <p><asp:HyperLink ID="addNewFactorButton" runat="server" CssClass="aDialog" Text="Add factor" /></p>
    <asp:GridView ID="productCompletenessFactorsList" runat="server" AutoGenerateColumns="false" EmptyDataText="No completeness factors."
        OnRowDataBound="productCompletenessFactorsList_RowDataBound" OnRowCommand="productCompletenessFactorsList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Content type"><ItemTemplate><asp:Literal ID="factorContentType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Content"><ItemTemplate><asp:Literal ID="factorContentName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Completeness weight"><ItemTemplate><asp:Literal ID="completenessWeight" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Incompleteness weight"><ItemTemplate><asp:Literal ID="incompletenessWeight" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="editButton" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:LinkButton ID="deleteButton" runat="server" CommandName="DeleteCompleteness" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
