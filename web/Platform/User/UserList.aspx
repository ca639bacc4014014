<%@ Page Language="C#" Inherits="EvlaRix.Platform.User.UserList" MasterPageFile="~/MasterPage.master" Title="Admin Users" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Admin Users" /></h1>
    <p>
        First name: <asp:TextBox ID="txtFirstName" runat="server" />
        Last name: <asp:TextBox ID="txtLastName" runat="server" />
        <asp:Button ID="btnfilter" runat="server" Text="Filter" OnClick="btnfilter_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
    </p>
    <p><asp:HyperLink ID="lnkAddUser" runat="server" CssClass="aDialog" Text="Add user" /></p>
    <asp:GridView ID="gvUser" runat="server" AutoGenerateColumns="false" AllowSorting="true" EmptyDataText="No users."
        OnRowDataBound="gvUser_RowDataBound" OnRowCommand="gvUser_RowCommand" OnSorting="gvUser_Sorting">
        <Columns>
            <asp:TemplateField HeaderText="Id" SortExpression="Id"><ItemTemplate><asp:Literal ID="ltlId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="User name"><ItemTemplate><asp:Label ID="lblUserName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="First name" SortExpression="FirstName"><ItemTemplate><asp:Literal ID="ltlFirstName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Last name" SortExpression="LastName"><ItemTemplate><asp:Literal ID="ltlLastName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Roles"><ItemTemplate><asp:Literal ID="ltlAssignedRoles" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Locked">
                <ItemTemplate>
                    <asp:CheckBox ID="chkLocked" runat="server" Enabled="false" />
                    <asp:LinkButton ID="lbtnUnlock" runat="server" CommandName="UnlockUser" Text="Unlock" Visible="false" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkRoles" runat="server" CssClass="aDialog" Text="Roles" />
                    <asp:HyperLink ID="lnkResetPassword" runat="server" CssClass="aDialog" Text="Reset password" />
                    <asp:LinkButton ID="lbtnDisableTwoFactor" runat="server" CommandName="DisableTwoFactor" Text="Turn two-factor off" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteUser" Text="Delete"
                        OnClientClick="return confirm('Delete this user?');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pgUserList" runat="server" />
    <asp:Label ID="lblMessage" runat="server" CssClass="error" />
    <asp:Panel ID="pnlSuperUser" runat="server">
        <h2>Super users</h2>
        <p><asp:HyperLink ID="lnkAddSuperUser" runat="server" CssClass="aDialog" Text="Add super user" /></p>
        <asp:GridView ID="gvSuperUser" runat="server" AutoGenerateColumns="false"
            OnRowDataBound="gvSuperUser_RowDataBound" OnRowCommand="gvSuperUser_RowCommand">
            <Columns>
                <asp:BoundField DataField="Id" HeaderText="Id" />
                <asp:TemplateField HeaderText="User name"><ItemTemplate><asp:Label ID="lblUserName" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="FirstName" HeaderText="First name" />
                <asp:BoundField DataField="LastName" HeaderText="Last name" />
                <asp:TemplateField HeaderText="Locked">
                    <ItemTemplate>
                        <asp:CheckBox ID="chkLocked" runat="server" Enabled="false" />
                        <asp:LinkButton ID="lbtnUnlock" runat="server" CommandName="UnlockSuperUser" Text="Unlock" Visible="false" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkResetPassword" runat="server" CssClass="aDialog" Text="Reset password" />
                        <asp:LinkButton ID="lbtnDisableSuperUserTwoFactor" runat="server" CommandName="DisableSuperUserTwoFactorAuth" Text="Turn two-factor off" />
                        <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteSuperUser" Text="Delete"
                            OnClientClick="return confirm('Delete this super user?');" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="lblSuperUserMessage" runat="server" CssClass="error" />
    </asp:Panel>
</asp:Content>
