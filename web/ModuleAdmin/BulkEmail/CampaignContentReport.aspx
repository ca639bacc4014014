<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignContentReport" MasterPageFile="~/MasterPage.master" Title="Campaign Content Report" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <script src="<%= ResolveUrl("~/Js/Campaign.js") %>" type="text/javascript"></script>
    <h1>Campaign Content Report</h1>
    <p><asp:Label ID="lblCampaignType" runat="server" Text="Campaign type" /> <asp:DropDownList ID="ddlCampaignType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCampaignType_SelectedIndexChanged" />
        <asp:Label ID="lblContentGroup" runat="server" Text="Content group" /> <asp:DropDownList ID="ddlContentGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContentGroup_SelectedIndexChanged" />
        <asp:Label ID="lblContentType" runat="server" Text="Content type" /> <asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContentType_SelectedIndexChanged" />
        <asp:Label ID="lblContent" runat="server" Text="Content id" /> <asp:TextBox ID="txtContent" runat="server" Columns="6" />
        <asp:CompareValidator ID="cvContent" runat="server" ControlToValidate="txtContent" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number." Display="Dynamic" />
        <asp:Label ID="lblVendorContent" runat="server" Text="Vendor's" /> <asp:DropDownList ID="ddlVendorContent" runat="server" />
        <asp:Button ID="btnSubmit" runat="server" Text="Show" OnClick="btnSubmit_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" CausesValidation="false" OnClick="btnReset_Click" /></p>
    <p><asp:Label ID="lblArticleName" runat="server" /> <asp:Label ID="lblMessage" runat="server" /></p>
    <asp:Repeater ID="rptCampaignList" runat="server" OnItemDataBound="rptCampaignList_ItemDataBound" OnItemCommand="rptCampaignList_ItemCommand">
        <HeaderTemplate><table class="grid"><tr><th>Id</th><th>Campaign</th><th>Deployed</th><th>Contents</th><th></th></tr></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><asp:Label ID="lblId" runat="server" /></td>
                <td><asp:Label ID="lblName" runat="server" /></td>
                <td><asp:Label ID="lblDeployedDate" runat="server" /></td>
                <td><asp:Literal ID="ltlSummary" runat="server" /></td>
                <td><asp:LinkButton ID="lbtnHtmlPreview" runat="server" CommandName="HtmlPreview" CausesValidation="false" Text="Preview" /></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <uc:Pager ID="pagerReport" runat="server" RecordsPerPage="20" OnPageIndexClickEvent="pagerReport_PageIndexClick" />
    <asp:Panel ID="pnlDownload" runat="server"><asp:RadioButton ID="rdbXlsx" runat="server" GroupName="format" Text=".xlsx" Checked="true" />
        <asp:RadioButton ID="rdbXls" runat="server" GroupName="format" Text=".xls" />
        <asp:Button ID="btnDownload" runat="server" Text="Download" CausesValidation="false" OnClick="btnDownload_Click" /></asp:Panel>
    <%-- The content id is chosen with the content picker that the page starts (AjaxService). --%>
    <script src="<%= ResolveUrl("~/Js/JQuery/jquery.contentPicker.js") %>" type="text/javascript"></script>
</asp:Content>
