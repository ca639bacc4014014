<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.SearchSettings" %>
<table class="form">
    <tr><th>Auto Complete</th><td><asp:CheckBox ID="chkAutoComplete" runat="server" OnCheckedChange="chkAutoComplete_CheckedChange" /><asp:HiddenField ID="hdnAutoComplete" runat="server" /></td></tr>
    <tr><th>Search Truncation</th><td><asp:Literal ID="ltlSearchTruncation" runat="server" /></td></tr>
    <tr><th>Search Truncation</th><td><asp:TextBox ID="txtSearchTruncation" runat="server" /><asp:HiddenField ID="hdnSearchTruncation" runat="server" /><asp:CompareValidator ID="cpvSearchTruncation" runat="server" ControlToValidate="txtSearchTruncation" ErrorMessage="Enter a valid search truncation." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /></td></tr>
</table>
