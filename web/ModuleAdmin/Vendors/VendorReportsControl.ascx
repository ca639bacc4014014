<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorReportsControl" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<p><asp:HyperLink ID="lnkAddCampaign" runat="server" Text="Add Campaign" CssClass="aDialog" /></p>
<p>
    <asp:LinkButton ID="lbtnScheduledCampaigns" runat="server" Text="All Campaigns" CommandArgument="All" OnClick="lbtn_Click" CausesValidation="false" />
    <asp:LinkButton ID="lbtnContentAssociatedCampaigns" runat="server" Text="Content Associated Campaigns" CommandArgument="Content" OnClick="lbtn_Click" CausesValidation="false" />
    <asp:LinkButton ID="lbtnVendorSpecificCampaigns" runat="server" Text="Vendor Specific Campaigns" CommandArgument="Specific" OnClick="lbtn_Click" CausesValidation="false" />
</p>
<p>
    Scheduled from <asp:TextBox ID="txtStartDate" runat="server" /> to <asp:TextBox ID="txtEndDate" runat="server" />
    <asp:Button ID="btnfilter" runat="server" Text="Filter" OnClick="btnfilter_Click" CausesValidation="false" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
</p>
<asp:HiddenField ID="hdnCurrentCommand" runat="server" />
<h3><asp:Literal ID="ltlTotalCount" runat="server" /></h3>
<asp:Label ID="lblMessage" runat="server" />
<asp:Repeater ID="rptCampaignList" runat="server" OnItemDataBound="rptCampaignList_ItemDataBound">
    <HeaderTemplate>
        <table class="grid">
            <tr><th>Id</th><th>Name</th><th>Campaign Type</th><th>Scheduled</th><th>Rescheduled</th><th>Deployed</th><th>Enabled</th><th>Status</th><th>Associated Content</th></tr>
    </HeaderTemplate>
    <ItemTemplate>
            <tr>
                <td><asp:Label ID="lblId" runat="server" /></td>
                <td><asp:Label ID="lblName" runat="server" /></td>
                <td><asp:Label ID="lblCampaignType" runat="server" /></td>
                <td><asp:Label ID="lblScheduledDate" runat="server" /></td>
                <td><asp:Label ID="lblRescheduledDate" runat="server" /></td>
                <td><asp:Label ID="lblDeployedDate" runat="server" /></td>
                <td><asp:Label ID="lblEnabled" runat="server" /></td>
                <td><asp:Label ID="lblStatus" runat="server" /></td>
                <asp:TableCell ID="tblColClick" runat="server"><asp:Literal ID="ltlSummary" runat="server" /></asp:TableCell>
            </tr>
    </ItemTemplate>
    <FooterTemplate>
        </table>
    </FooterTemplate>
</asp:Repeater>
<uc:Pager ID="pagerReport" runat="server" OnPageIndexClickEvent="pagerReport_PageIndexClick" />
