<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignRecipientsPreview" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<p>E-mail <asp:TextBox ID="txtEmail" runat="server" />
    <asp:Button ID="btnApply" runat="server" Text="Apply" CausesValidation="false" OnClick="btnApplyFilter_Click" />
    <asp:Button ID="btnRestFilter" runat="server" Text="Reset" CausesValidation="false" OnClick="btnRestFilter_Click" /></p>
<asp:GridView ID="gvRecipients" runat="server" EmptyDataText="No recipients." />
<uc:Pager ID="pagerRecipients" runat="server" RecordsPerPage="20" OnPageIndexClickEvent="pageIndex_Click" />
