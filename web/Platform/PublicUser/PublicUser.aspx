<%@ Page Language="C#" Inherits="EvlaRix.Platform.PublicUser.PublicUser" MasterPageFile="~/MasterPage.master" Title="Public User" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblPublicUser" runat="server" Text="Create a public user login" /></h1>
    <table>
        <tr><td>E-mail</td><td>
            <asp:TextBox ID="txtEmail" runat="server" />
            <asp:CustomValidator ID="emailAddressValidator" runat="server" ControlToValidate="txtEmail" Display="Dynamic" />
        </td></tr>
        <tr><td>Password</td><td>
            <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
            <asp:RequiredFieldValidator ID="rfvPassword" runat="server" ControlToValidate="txtPassword" ErrorMessage="Password required." Display="Dynamic" />
            <asp:RegularExpressionValidator ID="revPassword" runat="server" ControlToValidate="txtPassword" ValidationExpression="^.{6,}$"
                ErrorMessage="At least 6 characters." Display="Dynamic" />
        </td></tr>
        <tr><td>Confirm password</td><td>
            <asp:TextBox ID="txtPasswordConfirm" runat="server" TextMode="Password" />
            <asp:RequiredFieldValidator ID="rfvPasswordConfirm" runat="server" ControlToValidate="txtPasswordConfirm" ErrorMessage="Confirm the password." Display="Dynamic" />
            <asp:CompareValidator ID="cvConfirmPassword" runat="server" ControlToValidate="txtPasswordConfirm" ControlToCompare="txtPassword"
                ErrorMessage="The passwords differ." Display="Dynamic" />
        </td></tr>
    </table>
    <p>
        <asp:Button ID="btnOk" runat="server" Text="Save" OnClick="btnOk_Click" />
    </p>
</asp:Content>
