<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.SpiderPageViewQueueConsumerTaskSetting" %>
<table class="form">
    <tr><th>Page views expire after</th><td><asp:TextBox ID="expireDuration" runat="server" /> <asp:RequiredFieldValidator ID="sliderWindowExpireDurationRequiredValidator" runat="server" ControlToValidate="expireDuration" ErrorMessage="Required." Display="Dynamic" /> <asp:CompareValidator ID="expireDurationValidator" runat="server" ControlToValidate="expireDuration" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /> <asp:Label ID="warning" runat="server" CssClass="warning" /></td></tr>
</table>
