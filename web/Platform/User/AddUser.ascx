<%@ Control Language="C#" Inherits="EvlaRix.Platform.User.AddUser" %>
<table>
    <tr><td>User name</td><td>
        <asp:TextBox ID="txtUsername" runat="server" />
        <asp:RequiredFieldValidator ID="rfvUserName" runat="server" ControlToValidate="txtUsername" ErrorMessage="User name required." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revUserName" runat="server" ControlToValidate="txtUsername" ValidationExpression=".{6,}"
            ErrorMessage="At least 6 characters." Display="Dynamic" />
    </td></tr>
    <tr><td>Password</td><td>
        <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="rfvPassword" runat="server" ControlToValidate="txtPassword" ErrorMessage="Password required." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="passwordComplexityValidator" runat="server" ControlToValidate="txtPassword" ValidationExpression=".{8,}"
            ErrorMessage="At least 8 characters." Display="Dynamic" />
    </td></tr>
    <tr><td>Confirm password</td><td>
        <asp:TextBox ID="txtConfirmPassword" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="rfvConfirmPassword" runat="server" ControlToValidate="txtConfirmPassword" ErrorMessage="Confirm the password." Display="Dynamic" />
        <asp:CompareValidator ID="cvConfirmPassword" runat="server" ControlToValidate="txtConfirmPassword" ControlToCompare="txtPassword"
            ErrorMessage="The passwords differ." Display="Dynamic" />
    </td></tr>
    <tr><td>Salutation</td><td>
        <asp:DropDownList ID="ddlSalutation" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSalutation" runat="server" ControlToValidate="ddlSalutation" ErrorMessage="Salutation required." Display="Dynamic" />
    </td></tr>
    <tr><td>First name</td><td>
        <asp:TextBox ID="txtFirstName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvFirstName" runat="server" ControlToValidate="txtFirstName" ErrorMessage="First name required." Display="Dynamic" />
    </td></tr>
    <tr><td>Last name</td><td>
        <asp:TextBox ID="txtLastName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvLastName" runat="server" ControlToValidate="txtLastName" ErrorMessage="Last name required." Display="Dynamic" />
    </td></tr>
    <tr><td>E-mail</td><td>
        <asp:TextBox ID="txtEmail" runat="server" />
        <asp:CustomValidator ID="emailAddressValidator" runat="server" ControlToValidate="txtEmail" Display="Dynamic" />
    </td></tr>
    <tr><td>Country</td><td>
        <asp:DropDownList ID="ddlCountry" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCountry" runat="server" ControlToValidate="ddlCountry" ErrorMessage="Country required." Display="Dynamic" />
    </td></tr>
    <tr id="trRole" runat="server"><td>Roles</td><td>
        <asp:CheckBoxList ID="chkRoles" runat="server" />
        <asp:CustomValidator ID="cvRoles" runat="server" Display="Dynamic" />
    </td></tr>
</table>
