<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.StaticHtmlSettings" %>
<table class="form">
    <tr><th><asp:Label ID="lblHtml" runat="server" Text="Html" /></th><td><asp:TextBox ID="txtHtml" runat="server" TextMode="MultiLine" Rows="10" Columns="80" /><asp:HiddenField ID="hdnHtml" runat="server" /></td></tr>
</table>
