<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorProfileManagementControl" %>
<table class="form">
    <tr><td>Summary</td><td><asp:TextBox ID="vendorSummaryText" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
    <tr>
        <td>Vendor article</td>
        <td>
            Id <asp:TextBox ID="vendorArticleId" runat="server" Width="80" />
            <asp:TextBox ID="vendorArticleName" runat="server" Width="300" ReadOnly="true" />
            <asp:Label ID="articleIsArchivedLabel" runat="server" />
        </td>
    </tr>
    <tr><td>Profile tabs</td><td><asp:CheckBoxList ID="vendorProfileDisplay" runat="server" RepeatDirection="Horizontal" /></td></tr>
</table>
<h3>Top Ten Content</h3>
<p><asp:HyperLink ID="lnkTopTenContentAssociate" runat="server" Text="Associate Content" CssClass="aDialog" /></p>
<asp:GridView ID="vendorTopTenGrid" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="vendorTopTenGrid_RowDataBound" OnRowCommand="vendorTopTenGrid_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="vendorTopTenContentId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Label ID="vendorTopTenContentType" runat="server" /> <asp:Label ID="vendorTopTenArticleType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="vendorTopTenContentName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Label ID="vendorTopTenSortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="editButtonTopContent" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="removeButtonTopContent" runat="server" Text="Remove" CommandName="RemoveAssociation" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<h3>Product Categories</h3>
<p><asp:HyperLink ID="addCategory" runat="server" Text="Add Category" CssClass="aDialog" /></p>
<asp:GridView ID="categoryAssociationGrid" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="categoryAssociationGrid_RowDataBound" OnRowCommand="categoryAssociationGrid_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="categoryId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="categoryName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Label ID="sortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="editButton" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="removeButton" runat="server" Text="Remove" CommandName="RemoveAssociation" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
