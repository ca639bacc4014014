<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.AssociateVendorAllProductsToArticleTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /> <asp:RegularExpressionValidator ID="revBatchSize" runat="server" ControlToValidate="txtBatchSize" ValidationExpression="^\d+$" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
</table>
