<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.DisqusCommentSettings" %>
<table class="form">
    <tr><th>Short Name</th><td><asp:TextBox ID="shortName" runat="server" /><asp:HiddenField ID="hdnShortName" runat="server" /><asp:RequiredFieldValidator ID="shortNameValidator" runat="server" ControlToValidate="shortName" ErrorMessage="Enter a valid short name." Display="Dynamic" /></td></tr>
</table>
