<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.AddVendorSettingsTemplateCategories" %>
<h3><asp:Label ID="lblTitle" runat="server" Text="Categories" /></h3>
<p>
    <asp:Literal ID="ltlCategoryId" runat="server" Text="Category id:" />
    <asp:TextBox ID="txtCategory" runat="server" Width="80" />
    <asp:Button ID="btnAssociateCategory" runat="server" Text="Associate" OnClick="btnAssociateCategory_Click" CausesValidation="false" />
</p>
<asp:GridView ID="gvCategory" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvCategory_RowDataBound" OnRowCommand="gvCategory_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Literal ID="ltlCategoryId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Literal ID="ltlName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteAssociation" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
