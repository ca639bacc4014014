<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.RelatedProductSettings" %>
<table class="form">
    <tr><th>Page Size</th><td><asp:TextBox ID="txtPageSize" runat="server" /><asp:HiddenField ID="hdnPageSize" runat="server" /><asp:RegularExpressionValidator ID="revPageSize" runat="server" ControlToValidate="txtPageSize" ErrorMessage="Enter a valid page size." ValidationExpression="\d+" Display="Dynamic" /></td></tr>
    <tr><th>Size Extension</th><td><asp:DropDownList ID="ddlSizeExtension" runat="server" /><asp:HiddenField ID="hdnSizeExtension" runat="server" /></td></tr>
    <tr><th>Compare Items</th><td><asp:TextBox ID="txtCompareItems" runat="server" /><asp:HiddenField ID="hdnCompareItems" runat="server" /><asp:RegularExpressionValidator ID="revCompareItems" runat="server" ControlToValidate="txtCompareItems" ErrorMessage="Enter a valid compare items." ValidationExpression="\d+" Display="Dynamic" /></td></tr>
    <tr><th>Hide When Empty</th><td><asp:CheckBox ID="chkHideWhenEmpty" runat="server" /><asp:HiddenField ID="hdnHideWhenEmpty" runat="server" /></td></tr>
    <tr><th>Disable Paging</th><td><asp:CheckBox ID="chkDisablePaging" runat="server" /><asp:HiddenField ID="hdnDisablePaging" runat="server" /></td></tr>
    <tr><th>Hide When Navigated From Search</th><td><asp:CheckBox ID="chkHideWhenNavigatedFromSearch" runat="server" /><asp:HiddenField ID="hdnHideWhenNavigatedFromSearch" runat="server" /></td></tr>
</table>
