<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.UpdateVendorProductRanksTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="batchSizeText" runat="server" /></td></tr>
</table>
