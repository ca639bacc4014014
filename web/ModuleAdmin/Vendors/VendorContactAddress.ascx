<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorContactAddress" %>
<table class="form">
    <tr>
        <td>Address line 1</td>
        <td><asp:TextBox ID="txtAddressLine1" runat="server" Width="300" /> <asp:RequiredFieldValidator ID="rfvAddressLine1" runat="server" ControlToValidate="txtAddressLine1" ErrorMessage="Please enter address line1." Display="Dynamic" /></td>
    </tr>
    <tr><td>Address line 2</td><td><asp:TextBox ID="txtAddressLine2" runat="server" Width="300" /></td></tr>
    <tr>
        <td>City</td>
        <td><asp:TextBox ID="txtCity" runat="server" /> <asp:RequiredFieldValidator ID="rfvCity" runat="server" ControlToValidate="txtCity" ErrorMessage="Please enter city." Display="Dynamic" /></td>
    </tr>
    <tr><td>State</td><td><asp:TextBox ID="txtState" runat="server" /></td></tr>
    <tr><td>Zip/Postal code</td><td><asp:TextBox ID="txtZipPostalCode" runat="server" /></td></tr>
    <tr>
        <td>Country</td>
        <td><asp:DropDownList ID="ddlCountry" runat="server" /> <asp:RequiredFieldValidator ID="rfvCountry" runat="server" ControlToValidate="ddlCountry" ErrorMessage="Please select a country." Display="Dynamic" /></td>
    </tr>
</table>
