<%@ Page Language="C#" Inherits="EvlaRix.Platform.User.AddEditDomainUserGroup" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Domain User Group Roles" /></h1>
    <p><asp:HyperLink ID="lnkAdd" runat="server" CssClass="aDialog" Text="Add domain group role" /></p>
    <asp:GridView ID="gvADgroupRole" runat="server" AutoGenerateColumns="false" EmptyDataText="No domain group roles."
        OnRowDataBound="gvADgroupRole_RowDataBound" OnRowCommand="gvADgroupRole_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Domain group"><ItemTemplate><%# Eval("ADGroupRoleInfo.DomainUserGroup") %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Role"><ItemTemplate><%# Eval("Role.Name") %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Site id"><ItemTemplate><%# Eval("ADGroupRoleInfo.SiteId") %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><%# Eval("ADGroupRoleInfo.Enabled") %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeletADgroupRole" Text="Delete" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
