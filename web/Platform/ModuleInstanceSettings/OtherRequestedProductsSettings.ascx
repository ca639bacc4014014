<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.OtherRequestedProductsSettings" %>
<table class="form">
    <tr><th>Product Limitation</th><td><asp:CheckBox ID="chkProductLimitation" runat="server" /><asp:HiddenField ID="hdnProductLimitation" runat="server" /></td></tr>
    <tr><th>Product Limit</th><td><asp:TextBox ID="txtProductLimit" runat="server" /><asp:HiddenField ID="hdnProductLimit" runat="server" /><asp:RegularExpressionValidator ID="revProductLimit" runat="server" ControlToValidate="txtProductLimit" ErrorMessage="Enter a valid product limit." ValidationExpression="\d+" Display="Dynamic" /></td></tr>
    <tr><th>Title Display Length</th><td><asp:TextBox ID="txtTitleDisplayLength" runat="server" /><asp:HiddenField ID="hdnTitleDisplayLength" runat="server" /><asp:RegularExpressionValidator ID="revTitleDisplayLength" runat="server" ControlToValidate="txtTitleDisplayLength" ErrorMessage="Enter a valid title display length." ValidationExpression="\d+" Display="Dynamic" /></td></tr>
</table>
