<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.VendorDetailSettings" %>
<table class="form">
    <tr><th>Display Country Name</th><td><asp:CheckBox ID="chkDisplayCountryName" runat="server" /><asp:HiddenField ID="hdnDisplayCountryName" runat="server" /></td></tr>
    <tr><th>Display All Contact Details</th><td><asp:CheckBox ID="DisplayAllContactDetails" runat="server" /><asp:HiddenField ID="hdnDisplayAllContactDetails" runat="server" /></td></tr>
    <tr><th>Display Product Categories</th><td><asp:CheckBox ID="DisplayProductCategories" runat="server" /><asp:HiddenField ID="hdnDisplayProductCategories" runat="server" /></td></tr>
    <tr><th>Facebook Link Text</th><td><asp:TextBox ID="FacebookLinkText" runat="server" /><asp:HiddenField ID="HiddenFacebookLinkText" runat="server" /></td></tr>
    <tr><th>Twitter Link Text</th><td><asp:TextBox ID="TwitterLinkText" runat="server" /><asp:HiddenField ID="HiddenTwitterLinkText" runat="server" /></td></tr>
    <tr><th>Linked In Link Text</th><td><asp:TextBox ID="LinkedInLinkText" runat="server" /><asp:HiddenField ID="HiddenLinkedInLinkText" runat="server" /></td></tr>
    <tr><th>You Tube Link Text</th><td><asp:TextBox ID="YouTubeLinkText" runat="server" /><asp:HiddenField ID="HiddenYouTubeLinkText" runat="server" /></td></tr>
    <tr><th>Google Plus Link Text</th><td><asp:TextBox ID="GooglePlusLinkText" runat="server" /><asp:HiddenField ID="HiddenGooglePlusLinkText" runat="server" /></td></tr>
</table>
