<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.AssociateArticleToArticleTaskSetting" %>
<table class="form">
    <tr><th>Node score</th><td><asp:TextBox ID="txtNodeScore" runat="server" /> <asp:RequiredFieldValidator ID="rfvNodeScore" runat="server" ControlToValidate="txtNodeScore" ErrorMessage="Required." Display="Dynamic" /> <asp:RegularExpressionValidator ID="revNodeScore" runat="server" ControlToValidate="txtNodeScore" ValidationExpression="^\d+(\.\d+)?$" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>Source article type</th><td><asp:TextBox ID="txtSourceArticleType" runat="server" /> <asp:RequiredFieldValidator ID="rfvSourceArticleType" runat="server" ControlToValidate="txtSourceArticleType" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Targeted article type</th><td><asp:TextBox ID="txtTargetedArticleType" runat="server" /> <asp:RequiredFieldValidator ID="rfvTargetedArticleType" runat="server" ControlToValidate="txtTargetedArticleType" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
</table>
