<%@ Control Language="C#" Inherits="EvlaRix.Platform.Site.AddLeadType" %>
<table class="form">
    <tr><th><asp:Literal ID="ltlActionName" runat="server" /></th><td><asp:TextBox ID="txtActionName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvActionName" runat="server" ControlToValidate="txtActionName" Display="Dynamic" /></td></tr>
    <tr><th><asp:Literal ID="ltlActionTitle" runat="server" /></th><td><asp:TextBox ID="txtActionTypeTitle" runat="server" />
        <asp:RequiredFieldValidator ID="rfvActionTypeTitle" runat="server" ControlToValidate="txtActionTypeTitle" Display="Dynamic" /></td></tr>
    <tr><th><asp:Literal ID="ltlLandingPage" runat="server" /></th><td><asp:TextBox ID="txtLandingPage" runat="server" /></td></tr>
    <tr><th>Alternative link text</th><td><asp:TextBox ID="txtAlternativeLinkText" runat="server" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
