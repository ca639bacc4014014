<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ReviewUploadedProductExceptions" %>
<asp:GridView ID="gvProductExceptions" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvProductExceptions_RowBound" EmptyDataText="No exceptions.">
    <Columns>
        <asp:TemplateField HeaderText="Exception"><ItemTemplate><asp:Label ID="lblException" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
