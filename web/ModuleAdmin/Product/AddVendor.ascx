<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddVendor" %>
<asp:Label ID="lblMessage" runat="server" />
<table class="form">
    <tr>
        <td><asp:Literal ID="lblVendorName" runat="server" Text="Vendor Id" /></td>
        <td><asp:TextBox ID="txtVendorName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvVendorName" runat="server" ControlToValidate="txtVendorName" ErrorMessage="Please enter the vendor id." Display="Dynamic" /></td>
    </tr>
    <tr>
        <td><asp:Literal ID="ltlManufacSeller" runat="server" Text="Manufacturer / Seller" /></td>
        <td><asp:CheckBoxList ID="chklManufacSeller" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Text="Manufacturer" Value="Manufacturer" />
            <asp:ListItem Text="Seller" Value="Seller" />
        </asp:CheckBoxList></td>
    </tr>
    <tr><td><asp:Literal ID="ltlLeadEnabled" runat="server" Text="Lead Enabled" /></td><td><asp:CheckBox ID="chkLeadEnabled" runat="server" /></td></tr>
    <tr><td><asp:Literal ID="ltlShowGetQuote" runat="server" Text="Show Get Quote" /></td><td><asp:CheckBox ID="chkShowGetQuote" runat="server" /></td></tr>
    <tr><td><asp:Label ID="lblEnableVendor" runat="server" Text="Enabled" /></td><td><asp:CheckBox ID="chkVendorEnabled" runat="server" /></td></tr>
</table>
