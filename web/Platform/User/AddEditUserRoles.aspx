<%@ Page Language="C#" Inherits="EvlaRix.Platform.User.AddEditUserRoles" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Roles" /></h1>
    <p><asp:HyperLink ID="lnkAdd" runat="server" CssClass="aDialog" Text="Add role" /></p>
    <asp:GridView ID="gvUserRolesList" runat="server" AutoGenerateColumns="false" EmptyDataText="No roles."
        OnRowDataBound="gvUserRolesList_RowDataBound" OnRowCommand="gvUserRolesList_RowCommand">
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Role" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkPermission" runat="server" Text="Permissions" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeletRole" Text="Delete" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
