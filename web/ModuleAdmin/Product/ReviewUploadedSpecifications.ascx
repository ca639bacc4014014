<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ReviewUploadedSpecifications" %>
<asp:GridView ID="gvUploadedProductDetailsView" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvUploadedProductDetailsView_RowBound" EmptyDataText="No specifications.">
    <Columns>
        <asp:TemplateField HeaderText="Specification"><ItemTemplate><asp:Literal ID="ltlSpecificationName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Value"><ItemTemplate><asp:Literal ID="ltlSpecificationValue" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
