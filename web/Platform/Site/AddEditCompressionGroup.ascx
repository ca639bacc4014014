<%@ Control Language="C#" Inherits="EvlaRix.Platform.Site.AddEditCompressionGroup" %>
<table class="form">
    <tr><th>Name</th><td><asp:TextBox ID="txtGroupName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvGroupName" runat="server" ControlToValidate="txtGroupName" ErrorMessage="Enter the group's name." Display="Dynamic" /></td></tr>
    <tr><th>Title</th><td><asp:TextBox ID="txtGroupTitle" runat="server" />
        <asp:RequiredFieldValidator ID="rfvGroupTitle" runat="server" ControlToValidate="txtGroupTitle" ErrorMessage="Enter the group's title." Display="Dynamic" /></td></tr>
    <tr><th>Sort order</th><td><asp:TextBox ID="txtSortOrder" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSortOrder" runat="server" ControlToValidate="txtSortOrder" ErrorMessage="Enter the sort order." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revSortOrder" runat="server" ControlToValidate="txtSortOrder" ValidationExpression="^\d+$" ErrorMessage="A whole number, please." Display="Dynamic" /></td></tr>
    <tr><th>Show in matrix</th><td><asp:CheckBox ID="chkShowInMatrix" runat="server" /></td></tr>
    <tr><th>Show product count</th><td><asp:CheckBox ID="chkShowProductCount" runat="server" /></td></tr>
    <tr><th>Expand products</th><td><asp:CheckBox ID="chkExpandProducts" runat="server" /></td></tr>
    <tr><th>Specification types</th><td>
        <asp:DropDownList ID="ddlSpecificationType" runat="server" />
        <asp:Button ID="btnAddSpecificationType" runat="server" Text="Add" OnClick="btnAddSpecificationType_Click" CausesValidation="false" />
        <asp:HiddenField ID="hdnbtnSpecificationTypeValue" runat="server" /><br />
        <asp:ListBox ID="lstSpecificationType" runat="server" />
        <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" CausesValidation="false" />
    </td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
