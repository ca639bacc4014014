<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.LeadSummaryControl" %>
<asp:GridView ID="gvLeadSummary" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvLeadSummary_RowDataBound" EmptyDataText="The vendor has no leads.">
    <Columns>
        <asp:BoundField DataField="ActionTitle" HeaderText="Lead Type" />
        <asp:BoundField DataField="LeadCount" HeaderText="Leads" />
        <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkVendorLeads" runat="server" Text="Lead Report" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
