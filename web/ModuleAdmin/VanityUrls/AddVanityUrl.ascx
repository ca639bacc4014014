<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.VanityUrls.AddVanityUrl" %>
<asp:HiddenField ID="hdnVanityUrlId" runat="server" />
<table>
    <tr><td><asp:Literal ID="ltlShortUrl" runat="server" Text="Short URL" /></td><td>
        <asp:TextBox ID="txtShortUrl" runat="server" Columns="40" />
        <asp:RequiredFieldValidator ID="rfvShortUrl" runat="server" ControlToValidate="txtShortUrl" ErrorMessage="Please enter a short url." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtShortUrl" ValidationExpression="^/?[\w\-./]+$" ErrorMessage="A short url has letters, digits, - . _ and / only." Display="Dynamic" />
    </td></tr>
    <tr><td><asp:Literal ID="ltlRedirectUrl" runat="server" Text="Redirect URL" /></td><td>
        <asp:TextBox ID="txtRedirectUrl" runat="server" Columns="60" />
        <asp:RequiredFieldValidator ID="rfvRedirectUrl" runat="server" ControlToValidate="txtRedirectUrl" ErrorMessage="Please enter a redirect url." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revRedirectUrl" runat="server" ControlToValidate="txtRedirectUrl" ValidationExpression="^(https?://|/)\S+$" ErrorMessage="A redirect url starts with http://, https:// or /." Display="Dynamic" />
    </td></tr>
    <tr><td><asp:Label ID="lblEnable" runat="server" Text="Enabled" /></td><td><asp:CheckBox ID="chkEnabled" runat="server" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" />
