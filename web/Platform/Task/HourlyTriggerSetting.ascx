<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.HourlyTriggerSetting" %>
<table class="form">
    <tr><th>Every (hours)</th><td><asp:TextBox ID="txtHourlyTriggerTimeInterval" runat="server" /> <asp:CompareValidator ID="startTimeHourValidator" runat="server" ControlToValidate="txtHourlyTriggerTimeInterval" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
</table>
