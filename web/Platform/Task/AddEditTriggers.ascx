<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.AddEditTriggers" %>
<table class="form">
    <tr><th>Type</th><td><asp:DropDownList ID="ddlTriggerType" runat="server" /> <asp:RequiredFieldValidator ID="rfvTriggerType" runat="server" ControlToValidate="ddlTriggerType" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Name</th><td><asp:TextBox ID="txtName" runat="server" /> <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Enabled</th><td><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></td></tr>
</table>
