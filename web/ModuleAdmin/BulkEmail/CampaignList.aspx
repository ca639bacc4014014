<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignList" MasterPageFile="~/MasterPage.master" Title="Campaigns" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <script src="<%= ResolveUrl("~/Js/Campaign.js") %>" type="text/javascript"></script>
    <h1>Campaigns</h1>
    <p><asp:HyperLink ID="lnkAddCampaign" runat="server" CssClass="aDialog" Text="Add campaign" /></p>
    <p>Id <asp:TextBox ID="txtCampaignId" runat="server" Columns="5" />
        Type <asp:DropDownList ID="ddlCampaignType" runat="server" />
        Name <asp:TextBox ID="txtCampaignName" runat="server" />
        Status <asp:DropDownList ID="ddlStatus" runat="server" />
        Year <asp:DropDownList ID="ddlCampaignYear" runat="server" />
        Visibility <asp:DropDownList ID="ddlVisibility" runat="server" /><br />
        Content id <asp:TextBox ID="associatedArticleSearch" runat="server" Columns="6" />
        Scheduled (MM/dd/yyyy) <asp:TextBox ID="scheduledDateTxt" runat="server" Columns="10" />
        <asp:RegularExpressionValidator ID="campaignScheduleDateRev" runat="server" ControlToValidate="scheduledDateTxt" ValidationExpression="^\d{1,2}/\d{1,2}/\d{4}$" ErrorMessage="MM/dd/yyyy" Display="Dynamic" />
        Vendor id <asp:TextBox ID="vendorTxt" runat="server" Columns="6" />
        <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" />
        <asp:Button ID="btnRestFilter" runat="server" Text="Reset" CausesValidation="false" OnClick="btnRestFilter_Click" /></p>
    <asp:Literal ID="ltlNoCampaigns" runat="server" Text="<p>No campaigns.</p>" Visible="false" />
    <asp:Repeater ID="rptCampaignList" runat="server" OnItemDataBound="rptCampaignList_ItemDataBound" OnItemCommand="rptCampaignList_ItemCommand">
        <HeaderTemplate>
            <table class="grid"><tr>
                <th><asp:LinkButton ID="lbtnId" runat="server" Text="Id" OnClick="lbtnId_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnCampaign" runat="server" Text="Campaign" OnClick="lbtnCampaign_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnCampaignType" runat="server" Text="Type" OnClick="lbtnCampaignType_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbthStatus" runat="server" Text="Status" OnClick="lbthStatus_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnScheduledDate" runat="server" Text="Scheduled" OnClick="lbtnScheduledDate_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnCreated" runat="server" Text="Created" OnClick="lbtnCreated_Click" CausesValidation="false" /></th>
                <th><asp:LinkButton ID="lbtnModified" runat="server" Text="Modified" OnClick="lbtnModified_Click" CausesValidation="false" /></th>
                <th>Templates</th><th>Enabled</th><th></th></tr>
        </HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><asp:HiddenField ID="errorStatus" runat="server" /><asp:Label ID="lblId" runat="server" /></td>
                <td><asp:Label ID="lblName" runat="server" /></td>
                <td><asp:Label ID="lblType" runat="server" /><asp:Label ID="lblCampaignType" runat="server" Visible="false" /></td>
                <td><asp:HyperLink ID="lnkStatus" runat="server" CssClass="aDialog" /></td>
                <td><asp:Label ID="lblScheduledDate" runat="server" /></td>
                <td><asp:Label ID="lblCreated" runat="server" /></td>
                <td><asp:Label ID="lblModified" runat="server" /></td>
                <td>HTML: <asp:Label ID="lblHtmlEmailTemplate" runat="server" />
                    <asp:HyperLink ID="lnkCampaignHtmlContent" runat="server" Text="Content" />
                    <asp:LinkButton ID="lbtnHtmlPreview" runat="server" CommandName="HtmlPreview" CausesValidation="false" Text="Preview" />
                    <asp:HyperLink ID="lnkTestHtmlEmail" runat="server" CssClass="aDialog" Text="Test e-mail" /><br />
                    Text: <asp:Label ID="lblTextEmailTemplate" runat="server" />
                    <asp:HyperLink ID="lnkCampaignTextContent" runat="server" Text="Content" />
                    <asp:LinkButton ID="lbtnTextPreview" runat="server" CommandName="TextPreview" CausesValidation="false" Text="Preview" />
                    <asp:HyperLink ID="lnkTestTextEmail" runat="server" CssClass="aDialog" Text="Test e-mail" /></td>
                <td><asp:CheckBox ID="chkEnable" runat="server" Enabled="false" /></td>
                <td>
                    <asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:HyperLink ID="lnkOwners" runat="server" CssClass="aDialog" Text="Owners" />
                    <asp:HyperLink ID="lnkRecipients" runat="server" CssClass="aDialog" Text="Segments" />
                    <asp:HyperLink ID="lnkRecipientsPreview" runat="server" CssClass="aDialog" Text="Recipients" />
                    <asp:HyperLink ID="lnkCampaignContentData" runat="server" Text="Content data" />
                    <asp:HyperLink ID="lnkLogs" runat="server" CssClass="aDialog" Text="Log" />
                    <asp:HyperLink ID="lnkResend" runat="server" CssClass="aDialog" Text="Resend" />
                    <asp:LinkButton ID="lbtnDeploy" runat="server" CommandName="Deploy" CausesValidation="false" Text="Deploy" />
                    <asp:LinkButton ID="lbtnDuplicate" runat="server" CommandName="DuplicateCampaign" CausesValidation="false" Text="Copy" />
                    <asp:LinkButton ID="cloneWithoutData" runat="server" CommandName="CloneCampaignWithoutData" CausesValidation="false" Text="Clone without data" />
                    <asp:LinkButton ID="lbtnClone" runat="server" CommandName="CloneCampaign" CausesValidation="false" Text="Clone" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteCampaign" CausesValidation="false" Text="Delete" />
                </td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <uc:Pager ID="pagerCampaign" runat="server" RecordsPerPage="20" OnPageIndexClickEvent="pagerCampaign_PageIndexClick" />
</asp:Content>
