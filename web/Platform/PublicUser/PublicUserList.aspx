<%@ Page Language="C#" Inherits="EvlaRix.Platform.PublicUser.PublicUserList" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblPublicUser" runat="server" Text="Public Users" /></h1>
    <p>
        E-mail: <asp:TextBox ID="txtPublicUserSearch" runat="server" />
        <asp:Button ID="btnPublicUserSearch" runat="server" Text="Search" OnClick="btnPublicUserSearch_Click" />
        <asp:Button ID="btnPublicUserSearchAll" runat="server" Text="All" OnClick="btnPublicUserSearchAll_Click" />
    </p>
    <asp:GridView ID="gvUserList" runat="server" AutoGenerateColumns="false" AllowSorting="true" EmptyDataText="No public users."
        OnRowDataBound="gvUserList_RowDataBound" OnRowCommand="gvUserList_RowCommand" OnSorting="gvUserList_Sorting">
        <Columns>
            <asp:TemplateField HeaderText="Login id" SortExpression="Id"><ItemTemplate><asp:Literal ID="ltlLoginId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="E-mail" SortExpression="Email"><ItemTemplate><asp:Literal ID="ltlEmail" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="User id" SortExpression="PublicUserId"><ItemTemplate><asp:Literal ID="ltlUserId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Lock">
                <ItemTemplate><asp:ImageButton ID="btnUnlockUser" runat="server" OnClick="UnlockUser_Click" CausesValidation="false" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteUserInfo" Text="Delete" CausesValidation="false" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="publicUserPager" runat="server" />
    <asp:Label ID="lblMessage" runat="server" CssClass="error" />
</asp:Content>
