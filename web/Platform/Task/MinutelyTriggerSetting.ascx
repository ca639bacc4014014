<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.MinutelyTriggerSetting" %>
<table class="form">
    <tr><th>Every (minutes)</th><td><asp:TextBox ID="txtMinutelyTriggerTimeInterval" runat="server" /> <asp:CompareValidator ID="startTimeMinutesValidator" runat="server" ControlToValidate="txtMinutelyTriggerTimeInterval" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
</table>
