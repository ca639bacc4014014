<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ContentSharingSettings" %>
<table class="form">
    <tr><th>Content type</th><td><asp:DropDownList ID="contentTypesList" runat="server" /><asp:HiddenField ID="contentTypeListHidden" runat="server" /></td></tr>
    <tr><th>Sharing text</th><td><asp:TextBox ID="contextShareTextValue" runat="server" /><asp:HiddenField ID="hiddenContextShareText" runat="server" /></td></tr>
    <tr><th>Get current url</th><td><asp:CheckBox ID="enableGetCurrentUrl" runat="server" /><asp:HiddenField ID="hiddenEnableGetCurrentUrl" runat="server" /></td></tr>
    <tr><th>Print</th><td><asp:CheckBox ID="enablePrint" runat="server" /><asp:HiddenField ID="hiddenEnablePrint" runat="server" /></td></tr>
    <tr><th>Comment</th><td><asp:CheckBox ID="enableComment" runat="server" /><asp:HiddenField ID="hiddenEnableComment" runat="server" /></td></tr>
    <tr><th>Share via e-mail</th><td><asp:CheckBox ID="shareViaEmail" runat="server" /><asp:HiddenField ID="hiddenShareViaEmail" runat="server" /></td></tr>
    <tr><th>Share on LinkedIn</th><td><asp:CheckBox ID="shareOnLinkedin" runat="server" /><asp:HiddenField ID="hiddenShareOnLinkedin" runat="server" /></td></tr>
    <tr><th>Share on Twitter</th><td><asp:CheckBox ID="shareOnTwitter" runat="server" /><asp:HiddenField ID="hiddenShareOnTwitter" runat="server" /></td></tr>
    <tr><th>Share on Facebook</th><td><asp:CheckBox ID="shareOnFacebook" runat="server" /><asp:HiddenField ID="hiddenShareOnFacebook" runat="server" /></td></tr>
    <tr><th>Like on Facebook</th><td><asp:CheckBox ID="likeOnFacebook" runat="server" /><asp:HiddenField ID="hiddenLikeOnFacebook" runat="server" /></td></tr>
</table>
