<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.VideoPlaylistSettings" %>
<table class="form">
    <tr><th>Enable Auto Play</th><td><asp:CheckBox ID="EnableAutoPlayChkBox" runat="server" /><asp:HiddenField ID="EnableAutoPlayHdn" runat="server" /></td></tr>
    <tr><th>Auto Play Timeout</th><td><asp:TextBox ID="AutoPlayTimeoutTxtBox" runat="server" /><asp:HiddenField ID="AutoPlayTimeoutHdn" runat="server" /></td></tr>
    <tr><th>Auto Play Text</th><td><asp:TextBox ID="AutoPlayTextTxtBox" runat="server" /><asp:HiddenField ID="AutoPlayTextHdn" runat="server" /></td></tr>
    <tr><th>Player Id</th><td><asp:TextBox ID="PlayerIdTxtBox" runat="server" /><asp:HiddenField ID="PlayerIdHdn" runat="server" /><asp:HiddenField ID="VideoPlayListVideoListHdn" runat="server" /></td></tr>
    <tr><th>Video List List</th><td><asp:ListBox ID="VideoListListBox" runat="server" Rows="5" /><asp:Button ID="RemoveVideoBtn" runat="server" Text="Remove Video" CausesValidation="false" OnClick="RemoveVideoBtn_Click" /><asp:Button ID="UpVideoBtn" runat="server" Text="Up Video Btn" CausesValidation="false" OnClick="UpVideoBtn_Click" /><asp:Button ID="DownVideoBtn" runat="server" Text="Down Video Btn" CausesValidation="false" OnClick="DownVideoBtn_Click" /><asp:HiddenField ID="VideoListHdn" runat="server" /></td></tr>
    <tr><th>Video Name</th><td><asp:TextBox ID="VideoNameTxtBox" runat="server" /></td></tr>
    <tr><th>Video Id</th><td><asp:TextBox ID="VideoIdTxtBox" runat="server" /></td></tr>
    <tr><th>Video Thumbnail Link</th><td><asp:TextBox ID="VideoThumbnailLinkTxtBox" runat="server" /><asp:Button ID="VideoAddBtn" runat="server" Text="Video Add" CausesValidation="false" OnClick="VideoAddBtn_Click" /></td></tr>
</table>
