<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.VanityUrls.VanityUrlList" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Vanity URLs</h1>
    <p><asp:HyperLink ID="lnkAddNew" runat="server" Text="Add vanity url" /></p>
    <asp:Repeater ID="rptVanityList" runat="server" OnItemDataBound="rptVanityList_ItemDataBound" OnItemCommand="rptVanityList_ItemCommand">
        <HeaderTemplate><table><tr><th>Short URL</th><th>Redirect URL</th><th>Views</th><th>Enabled</th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><asp:Label ID="lblShortUrl" runat="server" /></td>
                <td><asp:Label ID="lblRedirectUrl" runat="server" /></td>
                <td><asp:Label ID="lblViews" runat="server" /></td>
                <td><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></td>
                <td><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" Visible="false" /></td>
                <td><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="Delete" Text="Delete" Visible="false" /></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <uc:Pager ID="pagerVanityUrl" runat="server" OnPageIndexClickEvent="pagerVanityUrl_IndexClick" />
</asp:Content>
