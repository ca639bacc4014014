<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.OrphanProducts" MasterPageFile="~/MasterPage.master" Title="Orphan Products" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Orphan Products</h1>
    <div class="search">
        Name <asp:TextBox ID="orphanProductName" runat="server" />
        Id <asp:TextBox ID="orphanProductId" runat="server" />
        <asp:CompareValidator ID="cvOrphanProductId" runat="server" ControlToValidate="orphanProductId" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="Search_Click" />
        <asp:Button ID="btnCancelSearch" runat="server" Text="Cancel Search" OnClick="CancelSearch_Click" CausesValidation="false" />
    </div>
    <asp:GridView ID="gvOrphanProducts" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No orphan products.">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:HyperLinkField DataTextField="Name" HeaderText="Name" DataNavigateUrlFields="Id" DataNavigateUrlFormatString="~/ModuleAdmin/Product/AddEditProduct.aspx?prid={0}" />
            <asp:BoundField DataField="CatalogNumber" HeaderText="Catalog Number" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
        </Columns>
    </asp:GridView>
    <uc:Pager ID="PagerOrphanProductList" runat="server" />
</asp:Content>
