<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.ToggleVendorAssociatedProductEnabledStatusTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="batchSizeTextBox" runat="server" /> <asp:RangeValidator ID="batchSizeRangeValidator" runat="server" ControlToValidate="batchSizeTextBox" Type="Integer" MinimumValue="1" MaximumValue="1000000" ErrorMessage="A number from 1 to 1000000, please." Display="Dynamic" /></td></tr>
</table>
