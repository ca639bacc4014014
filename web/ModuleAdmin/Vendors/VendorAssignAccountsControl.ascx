<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorAssignAccountsControl" %>
<table class="form">
    <tr>
        <td>Media coordinator</td>
        <td><asp:DropDownList ID="ddlMediaCoordinator" runat="server" /> <asp:Button ID="btnAddMediaCoordinator" runat="server" Text="Add" OnClick="btnAddMediaCoordinator_Click" CausesValidation="false" /></td>
    </tr>
    <tr>
        <td>Sales person</td>
        <td><asp:DropDownList ID="ddlSalesPerson" runat="server" /> <asp:Button ID="btnAddSalesPerson" runat="server" Text="Add" OnClick="btnAddSalesPerson_Click" CausesValidation="false" /></td>
    </tr>
</table>
<asp:GridView ID="gvAdminUsers" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvAdminUsers_RowDataBound" OnRowDeleting="gvAdminUsers_RowDeleting">
    <Columns>
        <asp:TemplateField HeaderText="Admin User"><ItemTemplate><asp:Literal ID="ltlAdminUserName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Role"><ItemTemplate><asp:Literal ID="ltlAdminUserRole" runat="server" /><asp:Literal ID="ltlAdminUserId" runat="server" Visible="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="Delete" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
