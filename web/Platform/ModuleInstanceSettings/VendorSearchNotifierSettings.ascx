<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.VendorSearchNotifierSettings" %>
<table class="form">
    <tr><th>Number Of Vendors Text</th><td><asp:TextBox ID="numberOfVendorsText" runat="server" /><asp:HiddenField ID="numberOfVendorsHidden" runat="server" /><asp:CompareValidator ID="numberOfVendorsCompare" runat="server" ControlToValidate="numberOfVendorsText" ErrorMessage="Enter a valid number of vendors text." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /><asp:RangeValidator ID="numberOfVendorsRange" runat="server" ControlToValidate="numberOfVendorsText" ErrorMessage="Enter a valid number of vendors text." Type="Integer" MinimumValue="0" MaximumValue="2147483647" Display="Dynamic" /></td></tr>
</table>
