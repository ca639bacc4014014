<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.UpdateUnsubscriptionsTaskSetting" %>
<table class="form">
    <tr><th>Days of interest</th><td><asp:TextBox ID="txtDaysOfInterest" runat="server" /> <asp:CompareValidator ID="cvDaysOfInterest" runat="server" ControlToValidate="txtDaysOfInterest" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>Depreciation window</th><td><asp:TextBox ID="depreciationWindow" runat="server" /> <asp:CompareValidator ID="depreciationWindowValidator" runat="server" ControlToValidate="depreciationWindow" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>Batch size</th><td><asp:TextBox ID="batchSize" runat="server" /> <asp:CompareValidator ID="batchSizeValidator" runat="server" ControlToValidate="batchSize" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
</table>
