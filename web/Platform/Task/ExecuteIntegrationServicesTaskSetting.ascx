<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.ExecuteIntegrationServicesTaskSetting" %>
<table class="form">
    <tr><th>Project location</th><td><asp:TextBox ID="ssisProjectLocation" runat="server" /> <asp:RequiredFieldValidator ID="ssisProjectLocationValidator" runat="server" ControlToValidate="ssisProjectLocation" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Project password</th><td><asp:TextBox ID="projectPassword" runat="server" /> <asp:RequiredFieldValidator ID="projectPasswordValidator" runat="server" ControlToValidate="projectPassword" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Completion check frequency</th><td><asp:TextBox ID="taskInterval" runat="server" /> <asp:RequiredFieldValidator ID="taskIntervalValidator" runat="server" ControlToValidate="taskInterval" ErrorMessage="Required." Display="Dynamic" /> <asp:CompareValidator ID="taskIntervalCompareValidator" runat="server" ControlToValidate="taskInterval" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
</table>
