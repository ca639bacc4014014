<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.CreateSearchOptionsReportTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="batchSize" runat="server" /> <asp:RangeValidator ID="batchSizeRangeValidator" runat="server" ControlToValidate="batchSize" Type="Integer" MinimumValue="1" MaximumValue="1000000" ErrorMessage="A number from 1 to 1000000, please." Display="Dynamic" /></td></tr>
</table>
