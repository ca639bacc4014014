<%@ Control Language="C#" Inherits="EvlaRix.Platform.PublicUser.AddUserFieldsMapping" %>
<table>
    <tr><td>Source field</td><td>
        <asp:DropDownList ID="ddlSourceFields" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSourceFields" runat="server" ControlToValidate="ddlSourceFields" ErrorMessage="Choose a source field (the site has no user fields yet)." Display="Dynamic" />
    </td></tr>
    <tr><td>Destination field</td><td>
        <asp:DropDownList ID="ddlDestinationFields" runat="server" />
        <asp:RequiredFieldValidator ID="rfvDestinationFields" runat="server" ControlToValidate="ddlDestinationFields" ErrorMessage="Choose a destination field." Display="Dynamic" />
    </td></tr>
    <tr><td>Prerequisite field</td><td>
        <asp:DropDownList ID="ddlPrerequisiteFields" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPrerequisiteFields_SelectedIndexChange" CausesValidation="false" />
    </td></tr>
    <tr><td>Prerequisite option</td><td><asp:DropDownList ID="ddlPrerequisiteFieldOptions" runat="server" /></td></tr>
</table>
