<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignTypeList" MasterPageFile="~/MasterPage.master" Title="Campaign Types" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <p><asp:HyperLink ID="lnkAddCampaignType" runat="server" CssClass="aDialog" Text="Add campaign type" /></p>
    <asp:Repeater ID="rptCampaignTypeList" runat="server" OnItemDataBound="rptCampaignTypeList_ItemDataBound" OnItemCommand="rptCampaignTypeList_ItemCommand">
        <HeaderTemplate>
            <table class="grid"><tr>
                <th><asp:LinkButton ID="lbtnId" runat="server" Text="Id" OnClick="lbtnId_Click" /></th>
                <th><asp:LinkButton ID="lbtnCampaignType" runat="server" Text="Campaign type" OnClick="lbtnCampaignType_Click" /></th>
                <th>Bulk e-mail type</th><th>Provider</th>
                <th><asp:LinkButton ID="lbtnEmailTemplate" runat="server" Text="E-mail templates" OnClick="lbtnEmailTemplate_Click" /></th>
                <th><asp:LinkButton ID="lbtnCreated" runat="server" Text="Created" OnClick="lbtnCreated_Click" /></th>
                <th><asp:LinkButton ID="lbtnModified" runat="server" Text="Modified" OnClick="lbtnModified_Click" /></th>
                <th>Enabled</th><th></th></tr>
        </HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><asp:Label ID="lblCampaignTypeId" runat="server" /></td>
                <td><asp:Label ID="lblCampaignType" runat="server" /><asp:Literal ID="ltrlSummary" runat="server" /></td>
                <td><asp:Label ID="lblBulkEmailType" runat="server" /></td>
                <td><asp:Label ID="lblEmailProvider" runat="server" /></td>
                <td><asp:Literal ID="ltrEmailTemplates" runat="server" /></td>
                <td><asp:Label ID="lblCreated" runat="server" /></td>
                <td><asp:Label ID="lblModified" runat="server" /></td>
                <td><asp:CheckBox ID="chkEnable" runat="server" Enabled="false" /></td>
                <td>
                    <asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:HyperLink ID="lnkEmailTemplates" runat="server" CssClass="aDialog" Text="Templates" />
                    <asp:HyperLink ID="lnkCampaignSchedule" runat="server" CssClass="aDialog" />
                    <asp:HyperLink ID="lnkContentGroups" runat="server" CssClass="aDialog" Text="Content groups" />
                    <asp:HyperLink ID="lnkCampaigns" runat="server" Text="Campaigns" />
                    <asp:LinkButton ID="lbtnClone" runat="server" CommandName="CloneCampaignType" Text="Clone" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteCampaignType" Text="Delete" />
                </td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <uc:Pager ID="pagerCampaignType" runat="server" RecordsPerPage="20" OnPageIndexClickEvent="pagerCampaignType_PageIndexClick" />
</asp:Content>
