<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.SearchHeaderSettings" %>
<table class="form">
    <tr><th>No Search Results Message</th><td><asp:TextBox ID="noSearchResultsMessage" runat="server" /><asp:HiddenField ID="noSearchResultsMessageHiddenVal" runat="server" /></td></tr>
    <tr><th>Content Count</th><td><asp:CheckBox ID="contentCountChkBox" runat="server" /><asp:HiddenField ID="contentCountChkBoxHiddenVal" runat="server" /></td></tr>
    <tr><th>No Search Performed</th><td><asp:CheckBox ID="noSearchPerformedChkBox" runat="server" OnCheckedChanged="noSearchPerformedChkBox_CheckedChanged" AutoPostBack="true" /><asp:HiddenField ID="noSearchPerformedMessageChkBoxHiddenVal" runat="server" /></td></tr>
    <tr><th><asp:Label ID="noSearchPerformedMessageLabel" runat="server" Text="No Search Performed Message" /></th><td><asp:TextBox ID="noSearchPerformedMessage" runat="server" /><asp:HiddenField ID="noSearchPerformedMessageHiddenVal" runat="server" /></td></tr>
    <tr><th><asp:Label ID="Label1" runat="server" Text="Sub Heading Text" /></th><td><asp:TextBox ID="subHeadingText" runat="server" /><asp:HiddenField ID="subHeadingHiddenVal" runat="server" /></td></tr>
</table>
