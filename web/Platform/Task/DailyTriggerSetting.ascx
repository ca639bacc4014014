<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.DailyTriggerSetting" %>
<table class="form">
    <tr><th>Perform task</th><td><asp:DropDownList ID="ddlDailyTriggerPerformTask" runat="server" /></td></tr>
    <tr><th>Start time (hour : minutes)</th><td><asp:TextBox ID="txtStartTimeHour" runat="server" Columns="2" /> : <asp:TextBox ID="txtStartTimeMinutes" runat="server" Columns="2" /> <asp:CompareValidator ID="startTimeHourValidator" runat="server" ControlToValidate="txtStartTimeHour" Operator="LessThanEqual" ValueToCompare="23" Type="Integer" ErrorMessage="A number up to 23, please." Display="Dynamic" /> <asp:CompareValidator ID="startTimeMinutesValidator" runat="server" ControlToValidate="txtStartTimeMinutes" Operator="LessThanEqual" ValueToCompare="59" Type="Integer" ErrorMessage="A number up to 59, please." Display="Dynamic" /></td></tr>
    <tr><th>Start date</th><td><asp:TextBox ID="txtDailyTriggerStartDate" runat="server" /></td></tr>
</table>
