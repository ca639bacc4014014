<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProductContactInformationSettings" %>
<table class="form">
    <tr><th>Display None Ranked Contact Info</th><td><asp:CheckBox ID="chkDisplayNoneRankedContactInfo" runat="server" /><asp:HiddenField ID="hdnDisplayNoneRankedContactInfo" runat="server" /></td></tr>
    <tr><th>Display Minimized Contact Info</th><td><asp:CheckBox ID="chkDisplayMinimizedContactInfo" runat="server" /><asp:HiddenField ID="hdnDisplayMinimizedContactInfo" runat="server" /></td></tr>
    <tr><th>Display Standard Contact Info</th><td><asp:CheckBox ID="chkDisplayStandardContactInfo" runat="server" /><asp:HiddenField ID="hdnDisplayStandardContactInfo" runat="server" /></td></tr>
    <tr><th>Display Featured Contact Info</th><td><asp:CheckBox ID="chkDisplayFeaturedContactInfo" runat="server" /><asp:HiddenField ID="hdnDisplayFeaturedContactInfo" runat="server" /></td></tr>
    <tr><th>Contact Click Through</th><td><asp:CheckBox ID="chkContactClickThrough" runat="server" /><asp:HiddenField ID="hdnContactClickThrough" runat="server" /></td></tr>
    <tr><th>Thumbnail Image Size</th><td><asp:DropDownList ID="ddlThumbnailImageSize" runat="server" /><asp:HiddenField ID="hdnThumbnailImageSize" runat="server" /></td></tr>
    <tr><th>Display Country Name</th><td><asp:CheckBox ID="chkDisplayCountryName" runat="server" /><asp:HiddenField ID="hdnDisplayCountryName" runat="server" /></td></tr>
    <tr><th>Facebook Link Text</th><td><asp:TextBox ID="FacebookLinkText" runat="server" /><asp:HiddenField ID="HiddenFacebookLinkText" runat="server" /></td></tr>
    <tr><th>Twitter Link Text</th><td><asp:TextBox ID="TwitterLinkText" runat="server" /><asp:HiddenField ID="HiddenTwitterLinkText" runat="server" /></td></tr>
    <tr><th>Linked In Link Text</th><td><asp:TextBox ID="LinkedInLinkText" runat="server" /><asp:HiddenField ID="HiddenLinkedInLinkText" runat="server" /></td></tr>
    <tr><th>You Tube Link Text</th><td><asp:TextBox ID="YouTubeLinkText" runat="server" /><asp:HiddenField ID="HiddenYouTubeLinkText" runat="server" /></td></tr>
    <tr><th>Google Plus Link Text</th><td><asp:TextBox ID="GooglePlusLinkText" runat="server" /><asp:HiddenField ID="HiddenGooglePlusLinkText" runat="server" /></td></tr>
</table>
