<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.UploadSpecificationInformation" %>
<asp:GridView ID="gvUploadProductDetailsView" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No specifications.">
    <Columns>
        <asp:BoundField DataField="SpecificationType" HeaderText="Specification" />
        <asp:BoundField DataField="SpecificationValue" HeaderText="Value" />
    </Columns>
</asp:GridView>
