<%@ Control Language="C#" Inherits="EvlaRix.Platform.User.ConfigureTwoFactorAuthApp" %>
<asp:HiddenField ID="hdnSecretKey" runat="server" />
<p>Scan the code with an authenticator app, or enter the key by hand:</p>
<p><asp:Image ID="imgQrCode" runat="server" AlternateText="QR code" /></p>
<p>Key: <asp:Label ID="lblManualSetupCode" runat="server" /></p>
<p>
    Code from the app: <asp:TextBox ID="txtVerificationCode" runat="server" autocomplete="off" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtVerificationCode"
        ErrorMessage="Enter the code." Display="Dynamic" />
</p>
