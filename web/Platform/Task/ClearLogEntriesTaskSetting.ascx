<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.ClearLogEntriesTaskSetting" %>
<table class="form">
    <tr><th>Days of interest</th><td><asp:TextBox ID="txtDaysOfInterest" runat="server" /> <asp:RequiredFieldValidator ID="rfvDaysOfInterest" runat="server" ControlToValidate="txtDaysOfInterest" ErrorMessage="Required." Display="Dynamic" /> <asp:CompareValidator ID="cvOrder" runat="server" ControlToValidate="txtDaysOfInterest" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
</table>
