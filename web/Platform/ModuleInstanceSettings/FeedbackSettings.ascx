<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.FeedbackSettings" %>
<table class="form">
    <tr><th>Feedback E-mail Address</th><td><asp:TextBox ID="txtEmail" runat="server" /><asp:HiddenField ID="hdnEmail" runat="server" /></td></tr>
    <tr><th>Thank You Message</th><td><asp:TextBox ID="txtThankMessage" runat="server" TextMode="MultiLine" Rows="3" /><asp:HiddenField ID="hdnThankMessage" runat="server" /></td></tr>
    <tr><th>Feedback Message</th><td><asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" Rows="3" /><asp:HiddenField ID="hdnMessage" runat="server" /></td></tr>
    <tr><th>Include Access Code</th><td><asp:CheckBox ID="requestAccessCodeCheckBox" runat="server" /><asp:HiddenField ID="requestAccessCodeHiddenField" runat="server" /></td></tr>
</table>
