<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProductDescriptionSettings" %>
<table class="form">
    <tr><th>Length</th><td><asp:TextBox ID="txtLength" runat="server" /><asp:HiddenField ID="hdnLength" runat="server" /><asp:RegularExpressionValidator ID="revLength" runat="server" ControlToValidate="txtLength" ErrorMessage="Enter a valid length." ValidationExpression="\d+" Display="Dynamic" /></td></tr>
    <tr><th>Hide When Empty</th><td><asp:CheckBox ID="chkHideWhenEmpty" runat="server" /><asp:HiddenField ID="hdnHideWhenEmpty" runat="server" /></td></tr>
</table>
