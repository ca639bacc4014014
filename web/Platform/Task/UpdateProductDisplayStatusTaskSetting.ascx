<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.UpdateProductDisplayStatusTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
    <tr><th>Time interval</th><td><asp:TextBox ID="timeIntervalTextBox" runat="server" /> <asp:CompareValidator ID="timeIntervalCompareValidator" runat="server" ControlToValidate="timeIntervalTextBox" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>Properties to update</th><td><asp:CheckBoxList ID="updateProperties" runat="server" /></td></tr>
</table>
