<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.AddEditProductCompleteness" %>
<table class="form">
    <tr><td>Content type</td><td><asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" /></td></tr>
    <tr><td>Property</td><td><asp:DropDownList ID="ddlPropertyName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvPropertyName" runat="server" ControlToValidate="ddlPropertyName" ErrorMessage="Please choose a property." Display="Dynamic" /></td></tr>
    <tr><td>Completeness weight</td><td><asp:TextBox ID="txtCompletenessWeight" runat="server" Text="0" />
        <asp:RangeValidator ID="rvCompletenessWeight" runat="server" ControlToValidate="txtCompletenessWeight" Type="Integer" MinimumValue="0" MaximumValue="100" ErrorMessage="A weight from 0 to 100." Display="Dynamic" /></td></tr>
    <tr><td>Incompleteness weight</td><td><asp:TextBox ID="txtIncompletenessWeight" runat="server" Text="0" />
        <asp:RangeValidator ID="rvIncompletenessWeight" runat="server" ControlToValidate="txtIncompletenessWeight" Type="Integer" MinimumValue="0" MaximumValue="100" ErrorMessage="A weight from 0 to 100." Display="Dynamic" /></td></tr>
</table>
