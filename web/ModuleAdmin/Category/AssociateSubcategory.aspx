<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AssociateSubcategory" MasterPageFile="~/MasterPage.master" Title="Associate Existing Categories" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Associate Existing Categories</h1>
    <asp:GridView ID="gvCategories" runat="server" AutoGenerateColumns="false" CssClass="grid" OnDataBound="gvCategories_DataBound">
        <Columns>
            <asp:BoundField HeaderText="Id" DataField="Id" />
            <asp:TemplateField HeaderText="Name"><ItemTemplate></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Associate"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p>
        <asp:Button ID="btnAssociate" runat="server" Text="Associate" OnClick="btnAssociate_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    </p>
</asp:Content>
