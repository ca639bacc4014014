<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.PasswordResetSettings" %>
<table class="form">
    <tr><th>Number Of Days The Reset Link Is Valid</th><td><asp:TextBox ID="txtNoOfDates" runat="server" /><asp:HiddenField ID="hdnNoOfDates" runat="server" /></td></tr>
    <tr><th>Meta Keywords</th><td><asp:TextBox ID="txtKeywords" runat="server" /><asp:RegularExpressionValidator ID="revKeywords" runat="server" ControlToValidate="txtKeywords" ErrorMessage="Enter keywords without &lt; and &gt;." ValidationExpression="^[^<>]*$" Display="Dynamic" /></td></tr>
    <tr><th>Meta Description</th><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" /></td></tr>
    <tr><th>Referrer Policy</th><td><asp:DropDownList ID="ddlReferrelPolicy" runat="server" /></td></tr>
</table>
