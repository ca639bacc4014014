<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.AddEditTask" %>
<ul class="form">
    <li><label>Task type</label>
        <asp:DropDownList ID="ddlTaskType" runat="server"><asp:ListItem Value="" Text="-Select-" /></asp:DropDownList>
        <asp:RequiredFieldValidator ID="rfvTaskTypes" runat="server" ControlToValidate="ddlTaskType" ErrorMessage="Select the task type." Display="Dynamic" /></li>
    <li><label>Name</label>
        <asp:TextBox ID="txtName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Enter the task's name." Display="Dynamic" /></li>
    <li><label>Site</label>
        <asp:DropDownList ID="ddlSites" runat="server"><asp:ListItem Value="-1" Text="(no site)" /></asp:DropDownList>
        <asp:RequiredFieldValidator ID="rfvSiteId" runat="server" ControlToValidate="ddlSites" ErrorMessage="Select a site." Display="Dynamic" /></li>
    <li id="liLastRuntime" runat="server"><label>Last run</label> <asp:Label ID="lblLastRuntime" runat="server" /></li>
    <li id="liStatus" runat="server"><label>Status</label> <asp:Label ID="lblStatus" runat="server" /></li>
    <li><label>Enabled</label> <asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></li>
    <li><label>Notification e-mails</label> <asp:TextBox ID="txtRecipientEmail" runat="server" /></li>
    <li><label>Notify</label>
        <asp:DropDownList ID="ddlTaskEmailNotificationSetting" runat="server" />
        <asp:RequiredFieldValidator ID="rfvNotificationSetting" runat="server" ControlToValidate="ddlTaskEmailNotificationSetting" ErrorMessage="Select when to notify." Display="Dynamic" /></li>
</ul>
