<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProductSharingSettings" %>
<table class="form">
    <tr><th>Share Via Email</th><td><asp:CheckBox ID="ShareViaEmail" runat="server" /><asp:HiddenField ID="hiddenShareViaEmail" runat="server" /></td></tr>
    <tr><th>Share On Twitter</th><td><asp:CheckBox ID="ShareOnTwitter" runat="server" /><asp:HiddenField ID="hiddenShareOnTwitter" runat="server" /></td></tr>
    <tr><th>Share On Facebook</th><td><asp:CheckBox ID="ShareOnFacebook" runat="server" /><asp:HiddenField ID="hiddenShareOnFacebook" runat="server" /></td></tr>
    <tr><th>Facebook App Id</th><td><asp:TextBox ID="FacebookAppIdValue" runat="server" /><asp:HiddenField ID="hiddenFacebookAppId" runat="server" /></td></tr>
</table>
