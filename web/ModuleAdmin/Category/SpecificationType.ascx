<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.SpecificationType" %>
<asp:Literal ID="ltlMessage" runat="server" />
<asp:HiddenField ID="hdnSpecificationTypeId" runat="server" />
<table class="form">
    <tr>
        <td>Specification Type</td>
        <td>
            <asp:TextBox ID="txtSpecType" runat="server" MaxLength="255" />
            <asp:RequiredFieldValidator ID="rfvSpecificationType" runat="server" ControlToValidate="txtSpecType" ErrorMessage="Please enter the specification type." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Validation Expression</td>
        <td><asp:TextBox ID="txtExpression" runat="server" /></td>
    </tr>
    <tr><td>Visible</td><td><asp:CheckBox ID="chkIsVisible" runat="server" /></td></tr>
    <tr><td>Enabled</td><td><asp:CheckBox ID="chkEnabled" runat="server" /></td></tr>
    <tr><td>Search Enabled</td><td><asp:CheckBox ID="chkSearchEnabled" runat="server" /></td></tr>
    <tr><td>Expanded View</td><td><asp:CheckBox ID="chkExpandedView" runat="server" /></td></tr>
    <tr><td>Display Empty</td><td><asp:CheckBox ID="chkDisplayEmpty" runat="server" /></td></tr>
    <tr><td>Auto Truncate in Search</td><td><asp:CheckBox ID="chkAutoTruncateElasticSearch" runat="server" /></td></tr>
</table>
