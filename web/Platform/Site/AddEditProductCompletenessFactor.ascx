<%@ Control Language="C#" Inherits="EvlaRix.Platform.Site.AddEditProductCompletenessFactor" %>
<table class="form">
    <tr><th>Content type</th><td><asp:DropDownList ID="factorContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="factorContentType_SelectedIndexChanged" /></td></tr>
    <tr><th>Content</th><td><asp:DropDownList ID="factorContentName" runat="server" /></td></tr>
    <tr><th>Completeness weight</th><td><asp:TextBox ID="completenessWeight" runat="server" />
        <asp:RequiredFieldValidator ID="completenessWeightRequiredFieldValidator" runat="server" ControlToValidate="completenessWeight" ErrorMessage="Enter the weight." Display="Dynamic" />
        <asp:RangeValidator ID="completenessWeightRangeValidator" runat="server" ControlToValidate="completenessWeight" Type="Integer" MinimumValue="0" MaximumValue="1000" ErrorMessage="0 to 1000." Display="Dynamic" /></td></tr>
    <tr><th>Incompleteness weight</th><td><asp:TextBox ID="incompletenessWeight" runat="server" />
        <asp:RangeValidator ID="incompletenessWeightRangeValidator" runat="server" ControlToValidate="incompletenessWeight" Type="Integer" MinimumValue="-1000" MaximumValue="1000" ErrorMessage="-1000 to 1000." Display="Dynamic" /></td></tr>
</table>
