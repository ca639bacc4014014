<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductListTab" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<h2><asp:Label ID="lblTitle" runat="server" /></h2>
<div class="search">
    <asp:Literal ID="ltlProductName" runat="server" Text="Name" /> <asp:TextBox ID="txtProductName" runat="server" />
    <asp:Literal ID="ltlProductId" runat="server" Text="Id" /> <asp:TextBox ID="txtProductId" runat="server" />
    <asp:RegularExpressionValidator ID="revProductId" runat="server" ControlToValidate="txtProductId" ValidationExpression="\d*" ErrorMessage="Enter a number." Display="Dynamic" />
    <asp:Literal ID="ltlCatalogNumber" runat="server" Text="Catalog Number" /> <asp:TextBox ID="txtCatalogNumber" runat="server" />
    <asp:Literal ID="ltlCategory" runat="server" Text="Category Id" /> <asp:TextBox ID="txtCategoryId" runat="server" />
    <asp:Literal ID="ltlVendor" runat="server" Text="Vendor Id" /> <asp:TextBox ID="txtVendorId" runat="server" />
    <asp:Button ID="btnSearch0" runat="server" Text="Search" OnClick="btnSearch_Click" />
    <asp:Button ID="btnShowAll" runat="server" Text="Show All" OnClick="btnShowAll_Click" CausesValidation="false" />
</div>
<p><asp:Button ID="btnAddProduct" runat="server" Text="Add Product" OnClick="btnAddProduct_Click" CausesValidation="false" /></p>
<asp:GridView ID="gvProducts" runat="server" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid" EmptyDataText="No products found."
    OnRowDataBound="gvProducts_RowDataBound" OnSorting="gvProducts_Sorting">
    <Columns>
        <asp:BoundField DataField="Id" HeaderText="Id" SortExpression="Id" />
        <asp:BoundField DataField="Name" HeaderText="Name" SortExpression="Name" />
        <asp:BoundField DataField="CatalogNumber" HeaderText="Catalog Number" SortExpression="CatalogNumber" />
        <asp:TemplateField HeaderText="Manufacturer">
            <ItemTemplate><asp:Literal ID="ltlVendorName" runat="server" /> (<asp:Literal ID="ltlVendorId" runat="server" />)</ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Quantity">
            <ItemTemplate><asp:Literal ID="ltlQuantity" runat="server" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled" SortExpression="Enabled">
            <ItemTemplate><asp:ImageButton ID="ibtnProductEnable" runat="server" OnClick="ibtnProductEnable_Click" CausesValidation="false" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" />
                <asp:HyperLink ID="lnkLeadForm" runat="server" Text="Lead Forms" />
                <asp:HyperLink ID="lnkMultimediaItem" runat="server" Text="Multimedia" CssClass="aDialog" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="Pager1" runat="server" />
