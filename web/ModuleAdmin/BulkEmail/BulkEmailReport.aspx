<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.BulkEmailReport" MasterPageFile="~/MasterPage.master" Title="Bulk E-mail Report" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Bulk E-mail Report</h1>
    <p><asp:Literal ID="ltlCampaignType" runat="server" Text="Type" /> <asp:DropDownList ID="ddlCampaignType" runat="server" />
        <asp:Literal ID="ltlCampaignName" runat="server" Text="Campaign" /> <asp:TextBox ID="txtCampaignName" runat="server" />
        <asp:Literal ID="ltlCampaignId" runat="server" Text="Id" /> <asp:TextBox ID="txtCampaignId" runat="server" Columns="5" />
        <asp:CompareValidator ID="cvCampaignId" runat="server" ControlToValidate="txtCampaignId" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number." Display="Dynamic" />
        <asp:Literal ID="ltlVendorId" runat="server" Text="Vendor id" /> <asp:TextBox ID="txtVendorId" runat="server" Columns="5" />
        <asp:CompareValidator ID="cvVendorId" runat="server" ControlToValidate="txtVendorId" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number." Display="Dynamic" />
        <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" />
        <asp:Button ID="btnRestFilter" runat="server" Text="Reset" CausesValidation="false" OnClick="btnRestFilter_Click" /></p>
    <asp:Literal ID="noCampaignReports" runat="server" Text="<p>No campaigns with statistics.</p>" Visible="false" />
    <asp:Repeater ID="bulkEmailReport" runat="server" OnItemDataBound="BulkEmailReport_ItemDataBound" OnItemCommand="BulkEmailReport_ItemCommand">
        <HeaderTemplate>
            <table class="grid"><tr>
                <th><asp:LinkButton ID="lbtnCampaignId" runat="server" Text="Id" OnClick="CampaignId_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnCampaign" runat="server" Text="Campaign" OnClick="Campaign_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnCampaignType" runat="server" Text="Type" OnClick="CampaignType_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnDeployDate" runat="server" Text="Deployed" OnClick="DeployDate_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnTotalSent" runat="server" Text="Sent" OnClick="TotalSent_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnBounces" runat="server" Text="Bounces" OnClick="Bounces_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnOpens" runat="server" Text="Opens" OnClick="Opens_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnClicks" runat="server" Text="Clicks" OnClick="Clicks_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnUnsubscribes" runat="server" Text="Unsubscribes" OnClick="Unsubscribe_Click" CausesValidation="false" /></th>
                <th></th></tr>
        </HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><asp:Label ID="lblCampaignId" runat="server" /></td>
                <td><asp:Label ID="lblCampaign" runat="server" /></td>
                <td><asp:Label ID="lblCampaignType" runat="server" /></td>
                <td><asp:Label ID="lblDeployDate" runat="server" /></td>
                <td><asp:Label ID="lblTotalSent" runat="server" /></td>
                <td><asp:HyperLink ID="lnkBounces" runat="server" CssClass="aDialog" /></td>
                <td><asp:HyperLink ID="lnkOpens" runat="server" CssClass="aDialog" /></td>
                <td><asp:HyperLink ID="lnkClicks" runat="server" CssClass="aDialog" /></td>
                <td><asp:HyperLink ID="lnkUnsubscribes" runat="server" CssClass="aDialog" /></td>
                <td><asp:LinkButton ID="lbtnDownload" runat="server" CommandName="Download" CausesValidation="false" Text=".xlsx" />
                    <asp:LinkButton ID="lbtnDownloadxls" runat="server" CommandName="Downloadxls" CausesValidation="false" Text=".xls" /></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <uc:Pager ID="PagerReport" runat="server" RecordsPerPage="20" OnPageIndexClickEvent="pageIndex_Click" />
    <p><asp:RadioButton ID="rdbXlsx" runat="server" GroupName="format" Text=".xlsx" Checked="true" /> <asp:RadioButton ID="rdbXls" runat="server" GroupName="format" Text=".xls" />
        <asp:Button ID="lbtnFullDownload" runat="server" Text="Download the full report" CausesValidation="false" OnClick="btnFullDownload_OnClick" /></p>
</asp:Content>
