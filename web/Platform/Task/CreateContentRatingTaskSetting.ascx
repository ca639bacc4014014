<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.CreateContentRatingTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /> <asp:RangeValidator ID="rvBatchSize" runat="server" ControlToValidate="txtBatchSize" Type="Integer" MinimumValue="1" MaximumValue="1000000" ErrorMessage="A number from 1 to 1000000, please." Display="Dynamic" /></td></tr>
</table>
