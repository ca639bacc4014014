<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.DeletedCampaignList" MasterPageFile="~/MasterPage.master" Title="Deleted Campaigns" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Deleted Campaigns</h1>
    <asp:Literal ID="ltlNoCampaigns" runat="server" Text="<p>No deleted campaigns.</p>" Visible="false" />
    <asp:Repeater ID="deletedCampaignList" runat="server" OnItemDataBound="deletedCampaignList_ItemDataBound" OnItemCommand="deletedCampaignList_ItemCommand">
        <HeaderTemplate><table class="grid"><tr><th>Id</th><th>Campaign</th><th>Type</th><th>Status</th><th>Scheduled</th><th>Created</th><th>Modified</th><th></th></tr></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><asp:Label ID="lblId" runat="server" /></td>
                <td><asp:Label ID="lblName" runat="server" /></td>
                <td><asp:Label ID="lblType" runat="server" /></td>
                <td><asp:Label ID="lblStatus" runat="server" /></td>
                <td><asp:Label ID="lblScheduledDate" runat="server" /></td>
                <td><asp:Label ID="lblCreated" runat="server" /></td>
                <td><asp:Label ID="lblModified" runat="server" /></td>
                <td><asp:HyperLink ID="lnkLogs" runat="server" CssClass="aDialog" Text="Log" />
                    <asp:LinkButton ID="lbtnRestore" runat="server" CommandName="RestoreCampaign" Text="Restore" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteCampaign" Text="Delete" /></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <uc:Pager ID="pagerCampaign" runat="server" RecordsPerPage="20" OnPageIndexClickEvent="pagerCampaign_PageIndexClick" />
</asp:Content>
