<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.RetrieveCampaignStatisticsTaskSetting" %>
<table class="form">
    <tr><th>Days of interest</th><td><asp:TextBox ID="txtDaysOfInterest" runat="server" /> <asp:RequiredFieldValidator ID="rfvDaysOfInterest" runat="server" ControlToValidate="txtDaysOfInterest" ErrorMessage="Required." Display="Dynamic" /> <asp:RegularExpressionValidator ID="revDaysOfInterest" runat="server" ControlToValidate="txtDaysOfInterest" ValidationExpression="^\d+$" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
</table>
