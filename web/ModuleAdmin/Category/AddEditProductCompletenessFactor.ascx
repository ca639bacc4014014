<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AddEditProductCompletenessFactor" %>
<table class="form">
    <tr><td>Content type</td><td><asp:DropDownList ID="factorContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="factorContentType_SelectedIndexChanged" /></td></tr>
    <tr><td>Property</td><td><asp:DropDownList ID="factorContentName" runat="server" /></td></tr>
    <tr><td>Completeness weight</td><td><asp:TextBox ID="completenessWeight" runat="server" Text="0" />
        <asp:RequiredFieldValidator ID="completenessWeightRequiredFieldValidator" runat="server" ControlToValidate="completenessWeight" ErrorMessage="Please enter a weight." Display="Dynamic" />
        <asp:RangeValidator ID="completenessWeightRangeValidator" runat="server" ControlToValidate="completenessWeight" Type="Integer" MinimumValue="0" MaximumValue="100" ErrorMessage="A weight from 0 to 100." Display="Dynamic" /></td></tr>
    <tr><td>Incompleteness weight</td><td><asp:TextBox ID="incompletenessWeight" runat="server" Text="0" />
        <asp:RangeValidator ID="incompletenessWeightRangeValidator" runat="server" ControlToValidate="incompletenessWeight" Type="Integer" MinimumValue="0" MaximumValue="100" ErrorMessage="A weight from 0 to 100." Display="Dynamic" /></td></tr>
</table>
