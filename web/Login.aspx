<%@ Page Language="C#" Inherits="EvlaRix.Login" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>EvlaRix - Sign in</title>
    <link href="css/site.css" rel="stylesheet" type="text/css" />
</head>
<body class="login">
    <form id="form1" runat="server">
        <h1>EvlaRix</h1>
        <asp:Login ID="lgnLogin" runat="server" OnAuthenticate="lgnLogin_Authenticate"
            TitleText="Sign in" DisplayRememberMe="false"
            FailureText="The user name or password is not right." />
    </form>
    <form id="tfa" runat="server">
        <h1>EvlaRix</h1>
        <h2>Two-factor authentication</h2>
        <p>Enter the code that your authenticator app shows.</p>
        <p>
            <asp:Label runat="server" AssociatedControlID="tfaCode" Text="Code:" />
            <asp:TextBox ID="tfaCode" runat="server" autocomplete="off" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tfaCode"
                ErrorMessage="Enter the code." Display="Dynamic" ValidationGroup="tfa" />
        </p>
        <p><asp:Label ID="lblTfaError" runat="server" CssClass="error" Text="The code is not right. Try again." /></p>
        <p><asp:CheckBox ID="cbxRememberMe" runat="server" Text="Remember me on this computer" /></p>
        <p>
            <%-- Mono writes a button's own validation call into onclick unescaped (broken script): the page checks here instead --%>
            <input id="Submit1" type="submit" value="Verify" runat="server" onserverclick="ValidateTwoFactorAuth" causesvalidation="false"
                onclick="return typeof (Page_ClientValidate) != 'function' || Page_ClientValidate('tfa');" />
            <asp:HyperLink ID="lnkCancel" runat="server" Text="Cancel" />
        </p>
    </form>
</body>
</html>
