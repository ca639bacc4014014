<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.CreateContentViewSummaryTaskSetting" %>
<table class="form">
    <tr><th>Weekly summary</th><td><asp:CheckBox ID="chkWeeklySummary" runat="server" /></td></tr>
    <tr><th>Monthly summary</th><td><asp:CheckBox ID="chkMonthlySummary" runat="server" /></td></tr>
    <tr><th>All time summary</th><td><asp:CheckBox ID="chkAllTimeSummary" runat="server" /></td></tr>
    <tr><th>Delete old records</th><td><asp:CheckBox ID="chkDeleteOldRecords" runat="server" /></td></tr>
    <tr><th>Update batch size</th><td><asp:TextBox ID="txtUpdateBatchSize" runat="server" /> <asp:CompareValidator ID="cvUpdateBatchSize" runat="server" ControlToValidate="txtUpdateBatchSize" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>Delete batch size</th><td><asp:TextBox ID="txtDeleteBatchSize" runat="server" /> <asp:CompareValidator ID="cvDeleteBatchSize" runat="server" ControlToValidate="txtDeleteBatchSize" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>Exclude internal IP addresses</th><td><asp:CheckBox ID="excludeInternalIPAddresses" runat="server" /></td></tr>
    <tr><th>Internal IP addresses (comma separated)</th><td><asp:TextBox ID="internalIpAddresses" runat="server" /></td></tr>
</table>
