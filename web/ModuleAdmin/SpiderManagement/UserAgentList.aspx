<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.SpiderManagement.UserAgentList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>User Agents</h1>
    <p><asp:HyperLink ID="lnkAddUserAgent" runat="server" CssClass="aDialog" Text="Add user agent" /></p>
    <asp:GridView ID="gvUserAgentList" runat="server" AutoGenerateColumns="false" EmptyDataText="No user agents."
        OnRowDataBound="gvUserAgentList_RowDataBound" OnRowCommand="gvUserAgentList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="User agent"><ItemTemplate><asp:Literal ID="ltlUserAgentName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Literal ID="ltlDescription" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Full name match"><ItemTemplate><asp:Literal ID="ltlFullNameMatch" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:CheckBoxField HeaderText="Blocked" DataField="Blocked" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteUserAgent" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
