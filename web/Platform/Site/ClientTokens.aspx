<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.ClientTokens" MasterPageFile="~/MasterPage.master" Title="Client Tokens" %>
<%@ Register TagPrefix="vp" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Client Tokens</h1>
    <p><asp:HyperLink ID="addClientToken" runat="server" CssClass="aDialog" Text="Add client" /></p>
    <asp:GridView ID="clientList" runat="server" AutoGenerateColumns="false" EmptyDataText="No clients."
        OnRowDataBound="clientList_RowDataBound" OnRowCommand="clientList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Literal ID="clientName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="E-mail"><ItemTemplate><asp:Literal ID="clientEmail" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Token"><ItemTemplate><asp:Literal ID="clientToken" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="clientEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Site logo"><ItemTemplate><asp:CheckBox ID="siteLogo" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="edit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:LinkButton ID="delete" runat="server" CommandName="DeleteToken" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <vp:Pager ID="clientListPager" runat="server" />
</asp:Content>
