<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ForumRecentThreadListSettings" %>
<table class="form">
    <tr><th>Enable Paging On Top</th><td><asp:CheckBox ID="chkEnablePagingOnTop" runat="server" /><asp:HiddenField ID="hdnEnablePagingOnTop" runat="server" /></td></tr>
    <tr><th>Number Of Threads Per Page</th><td><asp:TextBox ID="txtNumberOfThreadsPerPage" runat="server" /><asp:HiddenField ID="hdnNoOfThreadsPerPage" runat="server" /><asp:CompareValidator ID="cpvNumberOfThreadsPerPage" runat="server" ControlToValidate="txtNumberOfThreadsPerPage" ErrorMessage="Enter a valid number of threads per page." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /></td></tr>
</table>
