<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.LeadFormThankYouSettings" %>
<table class="form">
    <tr><th>Custom Text</th><td><asp:TextBox ID="txtCustomText" runat="server" /><asp:HiddenField ID="hdnCustomText" runat="server" /></td></tr>
    <tr><th>Subject</th><td><asp:TextBox ID="txtSubject" runat="server" /><asp:HiddenField ID="hdnSubject" runat="server" /></td></tr>
    <tr><th>Body</th><td><asp:TextBox ID="txtBody" runat="server" /><asp:HiddenField ID="hdnBody" runat="server" /></td></tr>
</table>
