<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.ViewCampaignLog" %>
<p>Severity <asp:DropDownList ID="ddlSeverity" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSeverity_SelectedIndexChange" /></p>
<asp:GridView ID="gvLogs" runat="server" AutoGenerateColumns="false" EmptyDataText="No log entries." OnRowDataBound="gvLogs_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Time"><ItemTemplate><asp:Literal ID="ltlTimestamp" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Severity"><ItemTemplate><asp:Literal ID="ltlSeverity" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Event"><ItemTemplate><asp:Literal ID="ltlEvent" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Status"><ItemTemplate><asp:Literal ID="ltlStatus" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Provider id"><ItemTemplate><asp:Literal ID="ltlProviderId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Message"><ItemTemplate><asp:Literal ID="ltlMessage" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
