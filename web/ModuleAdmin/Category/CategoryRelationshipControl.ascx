<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.CategoryRelationshipControl" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<input type="hidden" id="hdnDisableSubcategoryId" runat="server" />
<input type="hidden" id="hdnCategoryBranchId" runat="server" />
<asp:LinkButton ID="lbtnDeleteLink" runat="server" Visible="false" />
<h3>Parent Categories</h3>
<asp:GridView ID="gvRelatedParentCategories" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvRelatedParentCategories_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Literal ID="ltlCategoryId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:HyperLink ID="ltlCategoryName" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<h3>Child Categories</h3>
<asp:GridView ID="gvRelatedChildCategories" runat="server" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid"
    OnRowDataBound="gvRelatedChildCategories_RowDataBound" OnRowCommand="gvRelatedChildCategories_RowCommand" OnSorting="gvRelatedChildCategories_Sorting">
    <Columns>
        <asp:TemplateField HeaderText="Link">
            <ItemTemplate>
                <asp:LinkButton ID="lbtnLinkEnabled" runat="server" CommandName="ToggleLinkEnabled" CommandArgument='<%# Eval("Id") %>'>
                    <asp:Image ID="imgLinkEnabledState" runat="server" AlternateText="Link" />
                </asp:LinkButton>
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Id" SortExpression="id"><ItemTemplate><asp:Literal ID="ltlCategoryId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Name" SortExpression="name"><ItemTemplate><asp:HyperLink ID="ltlCategoryName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Hidden"><ItemTemplate><asp:CheckBox ID="hidden" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Jump Page Name"><ItemTemplate><asp:Literal ID="jumpPageDisplayName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="editLink" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete Link" CommandName="DeleteLink" CommandArgument='<%# Eval("Id") %>'
                    OnClientClick="return confirm('Delete the link to this category?');" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="PagerChildCategoryList" runat="server" />
