<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignRecipientClickDetails" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<p>Link <asp:DropDownList ID="ddlUrls" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUrls_SelectedIndexChange" /></p>
<asp:GridView ID="gvRecipientClickDetails" runat="server" AutoGenerateColumns="false" EmptyDataText="No recipients." OnRowDataBound="gvRecipientClickDetails_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="E-mail"><ItemTemplate><asp:Literal ID="ltlEmail" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="First name"><ItemTemplate><asp:Literal ID="ltlFirstName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Last name"><ItemTemplate><asp:Literal ID="ltlLastName" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="pagerRecipients" runat="server" RecordsPerPage="20" OnPageIndexClickEvent="pageIndex_Click" />
