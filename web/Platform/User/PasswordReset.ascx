<%@ Control Language="C#" Inherits="EvlaRix.Platform.User.PasswordReset" %>
<table>
    <tr><td>New password</td><td>
        <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="rfvPassword" runat="server" ControlToValidate="txtPassword" ErrorMessage="Password required." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="passwordComplexityValidator" runat="server" ControlToValidate="txtPassword" ValidationExpression=".{6,}"
            ErrorMessage="At least 6 characters." Display="Dynamic" />
    </td></tr>
    <tr><td>Confirm password</td><td>
        <asp:TextBox ID="txtConfirmPassword" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="rfvConfirmPassword" runat="server" ControlToValidate="txtConfirmPassword" ErrorMessage="Confirm the password." Display="Dynamic" />
        <asp:CompareValidator ID="cvPassword" runat="server" ControlToValidate="txtConfirmPassword" ControlToCompare="txtPassword"
            ErrorMessage="The passwords differ." Display="Dynamic" />
    </td></tr>
</table>
