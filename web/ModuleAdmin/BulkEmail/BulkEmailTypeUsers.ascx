<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.BulkEmailTypeUsers" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<p><asp:Label ID="lblUsers" runat="server" /></p>
<asp:GridView ID="gvBulkEmailTypeUser" runat="server" AutoGenerateColumns="false" EmptyDataText="No subscribed users." OnRowDataBound="gvBulkEmailTypeUser_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="E-mail"><ItemTemplate><asp:Label ID="lblEmail" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="First name"><ItemTemplate><asp:Label ID="lblFirstName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Last name"><ItemTemplate><asp:Label ID="lblLastName" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="pagerUsers" runat="server" OnPageIndexClickEvent="pagerUsers_PageIndexClick" />
<asp:Panel ID="pnlDownload" runat="server"><asp:Button ID="btnDownload" runat="server" Text="Download the subscriber report" CausesValidation="false" OnClick="btnDownload_Click" /></asp:Panel>
