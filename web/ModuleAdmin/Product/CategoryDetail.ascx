<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.CategoryDetail" %>
<asp:GridView ID="gvCategory" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No categories associated."
    OnRowDataBound="gvCategory_RowDataBound" OnRowDeleting="gvCategory_RowDeleting">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><%# Eval("Category.Id") %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Category"><ItemTemplate><%# Server.HtmlEncode((string)Eval("Category.Name")) %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Linked">
            <ItemTemplate><asp:ImageButton ID="ibtnEnable" runat="server" OnClick="ibtnEnable_Click" CausesValidation="false" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Remove" CommandName="Delete" CausesValidation="false" /></ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<p>
    <asp:Literal ID="ltlCategoryName" runat="server" Text="Category Id" />
    <asp:TextBox ID="txtCategoryId" runat="server" />
    <asp:Button ID="btnAssociateCategory" runat="server" Text="Associate Category" OnClick="btnAssociateCategory_Click" CausesValidation="false" />
</p>
