<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorCategory" MasterPageFile="~/MasterPage.master" Title="Vendor Categories" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Vendor Categories" /></h1>
    <p>
        <asp:Literal ID="ltlCategoryId" runat="server" Text="Category id:" />
        <asp:TextBox ID="txtCategory" runat="server" Width="80" />
        <asp:Button ID="btnAssociateCategory" runat="server" Text="Associate" OnClick="btnAssociateCategory_Click" />
        <asp:Button ID="btnCancelAssociate" runat="server" Text="Back" OnClick="btnCancelAssociate_Click" CausesValidation="false" />
    </p>
    <asp:GridView ID="gvCategory" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvCategory_RowDataBound" OnRowCommand="gvCategory_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Literal ID="ltlCategoryId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Literal ID="ltlName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteAssociation" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
