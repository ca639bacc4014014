<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignRecipients" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>

<asp:GridView ID="gvRecipients" runat="server" AutoGenerateColumns="false" EmptyDataText="No recipients." OnRowDataBound="gvRecipients_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="E-mail"><ItemTemplate><asp:Literal ID="ltlEmail" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="First name"><ItemTemplate><asp:Literal ID="ltlFirstName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Last name"><ItemTemplate><asp:Literal ID="ltlLastName" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="pagerRecipients" runat="server" RecordsPerPage="20" OnPageIndexClickEvent="pageIndex_Click" />
