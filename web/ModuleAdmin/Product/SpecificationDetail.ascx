<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.SpecificationDetail" %>
<div id="divOuterSpec" runat="server">
    <asp:HyperLink ID="lnkAddProductSpecification" runat="server" Text="Add Specification" CssClass="aDialog" />
    <asp:HyperLink ID="lnkAddCategorySpecification" runat="server" Text="Category Specifications" CssClass="aDialog" />
</div>
