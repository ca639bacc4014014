<%@ Page Language="C#" Inherits="EvlaRix.Platform.User.TwoFactorAuthentication" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Two-Factor Authentication" /></h1>
    <p>An authenticator app on your phone gives the code that signing in asks for.</p>
    <p><asp:HyperLink ID="lnkConfigureAuthenticatorApp" runat="server" CssClass="aDialog" /></p>
    <p>
        <asp:Button ID="btnDisableTwoFactorAuth" runat="server" Text="Turn two-factor authentication off"
            OnClick="btnDisableTwoFactorAuth_Click" OnClientClick="return confirm('Turn two-factor authentication off?');" />
    </p>
</asp:Content>
