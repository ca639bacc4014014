<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.SpiderManagement.IPGroupList" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>IP Groups</h1>
    <p>
        <asp:HyperLink ID="lnkAddIpGroup" runat="server" CssClass="aDialog" Text="Add IP group" />
        <asp:HyperLink ID="lnkAddNewIP" runat="server" CssClass="aDialog" Text="Add IP address" />
        <asp:HiddenField ID="hdnHoneypotIP" runat="server" Value="false" />
    </p>
    <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress>
    <%-- A group's IP count opens its IP addresses, which Js/IPGroupList.js reads through AjaxService (GetIPAddressList). --%>
    <asp:Repeater ID="rptIpGroupList" runat="server" OnItemDataBound="rptIpGroupListItemDataBound" OnItemCommand="rptIpGroupListItemCommand">
        <HeaderTemplate><table class="grid" id="ipGroupList"><tr><th>Id</th><th>Group</th><th>IP addresses</th><th>Description</th><th></th><th></th></tr></HeaderTemplate>
        <ItemTemplate>
            <tr class="ipGroup">
                <td><asp:Label ID="ipGroupId" runat="server" /><asp:HiddenField ID="hdnIpGroup" runat="server" /><asp:HiddenField ID="hdnIpCount" runat="server" /></td>
                <td><asp:Label ID="lblIpGroup" runat="server" /></td>
                <td><asp:Label ID="lblIpCount" runat="server" /></td>
                <td><asp:Label ID="lblDescription" runat="server" /></td>
                <td><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" Visible="false" /></td>
                <td><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteGroup" Text="Delete" Visible="false" /></td>
            </tr>
            <tr class="ipGroupAddresses" style="display: none"><td colspan="6"></td></tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <%-- Paged by the query string (ipg); on a postback too, as the first request sets it (DefaultPageSize). --%>
    <uc:Pager ID="pagerIpGroup" runat="server" PageIndexParameter="ipg" PostBackPager="false" RecordsPerPage="20" OnPageIndexClickEvent="PageIndexClick" />
    <script src="<%= ResolveUrl("~/Js/IPGroupList.js") %>" type="text/javascript"></script>
</asp:Content>
