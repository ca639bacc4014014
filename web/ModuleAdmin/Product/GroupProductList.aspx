<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.GroupProductList" MasterPageFile="~/MasterPage.master" Title="Group Products" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Products of Compression Groups" /></h1>
    <div class="search">
        Group Id <asp:TextBox ID="txtGroupId" runat="server" />
        <asp:CompareValidator ID="cvGroupId" runat="server" ControlToValidate="txtGroupId" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" />
        Product Id <asp:TextBox ID="txtProductId" runat="server" />
        <asp:CompareValidator ID="cvProductId" runat="server" ControlToValidate="txtProductId" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" />
        <asp:Button ID="btnFilter" runat="server" Text="Filter" OnClick="btnFilter_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
    </div>
    <p><asp:HyperLink ID="lnkAddProduct" runat="server" Text="Add Products to a Group" CssClass="aDialog" /></p>
    <asp:GridView ID="gvGroupProduct" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No products."
        OnRowCommand="gvGroupProduct_RowCommand" OnRowDataBound="gvGroupProduct_RowDataBound">
        <Columns>
            <asp:BoundField DataField="ProductCompressionGroupId" HeaderText="Group Id" />
            <asp:TemplateField HeaderText="Group"><ItemTemplate><asp:Label ID="lblProductCompressionGroup" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="ProductId" HeaderText="Product Id" />
            <asp:TemplateField HeaderText="Product"><ItemTemplate><asp:Label ID="lblProduct" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Remove" CommandName="DeleteProductCompressionGroupToProduct" CausesValidation="false"
                OnClientClick="return confirm('Remove the product from the group?');" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pgPager" runat="server" />
</asp:Content>
