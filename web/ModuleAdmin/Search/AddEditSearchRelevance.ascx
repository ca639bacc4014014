<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.AddEditSearchRelevance" %>
<table class="form">
    <tr><td>Content type</td><td><asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContentType_SelectedIndexChanged" /></td></tr>
    <tr><td>Property</td><td><asp:DropDownList ID="ddlPropertyName" runat="server" /></td></tr>
    <tr><td>Relevance weight</td><td><asp:TextBox ID="txtRelevanceWeight" runat="server" />
        <asp:RequiredFieldValidator ID="rfRangeEnd" runat="server" ControlToValidate="txtRelevanceWeight" ErrorMessage="Please enter a weight." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revRangeEnd" runat="server" ControlToValidate="txtRelevanceWeight" ValidationExpression="^\d+$" ErrorMessage="The weight must be a number." Display="Dynamic" /></td></tr>
</table>
