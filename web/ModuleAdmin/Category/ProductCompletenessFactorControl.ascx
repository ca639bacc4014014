<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.ProductCompletenessFactorControl" %>
<p><asp:HyperLink ID="addFactor" runat="server" Text="Add Completeness Factor" CssClass="aDialog" /></p>
<asp:GridView ID="productCompletenessFactorsList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="productCompletenessFactorsList_RowDataBound" OnRowCommand="productCompletenessFactorsList_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Content Type"><ItemTemplate><asp:Literal ID="factorContentType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Property"><ItemTemplate><asp:Literal ID="factorContentName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Completeness Weight"><ItemTemplate><asp:Literal ID="completenessWeight" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Incompleteness Weight"><ItemTemplate><asp:Literal ID="incompletenessWeight" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate>
            <asp:HyperLink ID="editButton" runat="server" Text="Edit" CssClass="aDialog" />
            <asp:LinkButton ID="deleteButton" runat="server" Text="Delete" CommandName="DeleteCompleteness" />
        </ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
