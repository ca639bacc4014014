<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.ClearTaskHistoryTaskSetting" %>
<table class="form">
    <tr><th>Records to keep</th><td><asp:TextBox ID="txtRecordCount" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecordCount" runat="server" ControlToValidate="txtRecordCount" ErrorMessage="Required." Display="Dynamic" /> <asp:CompareValidator ID="cvRecordCount" runat="server" ControlToValidate="txtRecordCount" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
</table>
