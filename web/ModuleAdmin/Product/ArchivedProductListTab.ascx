<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ArchivedProductListTab" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<h2><asp:Label ID="lblTitle" runat="server" Text="Archived Products" /></h2>
<div class="search">
    <asp:Literal ID="ltlProductName" runat="server" Text="Name" /> <asp:TextBox ID="txtArchivedProductName" runat="server" />
    <asp:Literal ID="ltlProductId" runat="server" Text="Id" /> <asp:TextBox ID="txtProductId" runat="server" />
    <asp:RegularExpressionValidator ID="revProductId" runat="server" ControlToValidate="txtProductId" ValidationExpression="\d*" ErrorMessage="Enter a number." Display="Dynamic" />
    <asp:Literal ID="ltlCatelogNumber" runat="server" Text="Catalog Number" /> <asp:TextBox ID="txtCatelogNumber" runat="server" />
    <asp:Literal ID="ltlVendor" runat="server" Text="Vendor Id" /> <asp:TextBox ID="txtVendorId" runat="server" />
    <asp:RegularExpressionValidator ID="revVendorId" runat="server" ControlToValidate="txtVendorId" ValidationExpression="\d*" ErrorMessage="Enter a number." Display="Dynamic" />
    <asp:Literal ID="ltlCategory" runat="server" Text="Category Id" /> <asp:TextBox ID="txtCategoryId" runat="server" />
    <asp:Button ID="btnfilter" runat="server" Text="Search" OnClick="btnArchiveSearch_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnResetAll_Click" CausesValidation="false" />
</div>
<asp:GridView ID="gvProducts" runat="server" AutoGenerateColumns="false" DataKeyNames="Id" CssClass="grid" OnRowDataBound="gvProducts_RowDataBound">
    <Columns>
        <asp:BoundField DataField="ProductId" HeaderText="Id" />
        <asp:BoundField DataField="ProductName" HeaderText="Name" />
        <asp:BoundField DataField="CatalogNumber" HeaderText="Catalog Number" />
        <asp:BoundField DataField="VendorName" HeaderText="Manufacturer" />
        <asp:TemplateField HeaderText="Quantity">
            <ItemTemplate><asp:Literal ID="ltlQuantity" runat="server" /></ItemTemplate>
        </asp:TemplateField>
        <asp:BoundField DataField="Archived" HeaderText="Archived" DataFormatString="{0:yyyy-MM-dd}" />
        <asp:TemplateField HeaderText="Restore hidden">
            <ItemTemplate><asp:CheckBox ID="chkRestoreHidden" runat="server" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Restore">
            <ItemTemplate><asp:ImageButton ID="btnProductRestore" runat="server" OnClick="btnRestore_Click" CausesValidation="false" /></ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="ArchiveListPager" runat="server" />
