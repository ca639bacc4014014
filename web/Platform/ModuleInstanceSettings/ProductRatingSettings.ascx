<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProductRatingSettings" %>
<table class="form">
    <tr><th>Display Product Rating</th><td><asp:CheckBox ID="displayProductRating" runat="server" /><asp:HiddenField ID="hdnDisplayProductRating" runat="server" /></td></tr>
    <tr><th>Citation Count Check</th><td><asp:CheckBox ID="citationCountCheck" runat="server" /><asp:HiddenField ID="citationCountHidden" runat="server" /></td></tr>
</table>
