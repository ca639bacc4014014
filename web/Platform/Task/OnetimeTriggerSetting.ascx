<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.OnetimeTriggerSetting" %>
<table class="form">
    <tr><th>Start (MM/dd/yyyy HH:mm:ss AM|PM)</th><td><asp:TextBox ID="txtDailyTriggerStartDateTime" runat="server" /> <asp:RegularExpressionValidator ID="revDateTime" runat="server" ControlToValidate="txtDailyTriggerStartDateTime" ValidationExpression="^\d{2}/\d{2}/\d{4} \d{2}:\d{2}:\d{2} (AM|PM)$" ErrorMessage="MM/dd/yyyy HH:mm:ss AM or PM, please." Display="Dynamic" /></td></tr>
</table>
