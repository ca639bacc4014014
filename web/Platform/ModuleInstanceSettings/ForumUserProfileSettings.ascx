<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ForumUserProfileSettings" %>
<table class="form">
    <tr><th>Enable Paging On Top</th><td><asp:CheckBox ID="chkEnablePagingOnTop" runat="server" /><asp:HiddenField ID="hdnEnablePagingOnTop" runat="server" /></td></tr>
    <tr><th>Number Of Posts Per Page</th><td><asp:TextBox ID="txtNumberOfPostsPerPage" runat="server" /><asp:HiddenField ID="hdnNoOfPostsPerPage" runat="server" /><asp:CompareValidator ID="cpvNumberOfPostsPerPage" runat="server" ControlToValidate="txtNumberOfPostsPerPage" ErrorMessage="Enter a valid number of posts per page." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /></td></tr>
</table>
