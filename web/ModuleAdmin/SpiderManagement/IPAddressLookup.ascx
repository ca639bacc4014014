<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.SpiderManagement.IPAddressLookup" %>
<table>
    <tr><td>IP address</td><td><asp:Label ID="ipAddress" runat="server" /></td></tr>
    <tr><td>Name</td><td><asp:Label ID="name" runat="server" /></td></tr>
    <tr><td>Website</td><td><asp:Label ID="website" runat="server" /></td></tr>
    <tr><td>Street</td><td><asp:Label ID="street" runat="server" /></td></tr>
    <tr><td>City</td><td><asp:Label ID="city" runat="server" /></td></tr>
    <tr><td>Region</td><td><asp:Label ID="region" runat="server" /> (<asp:Label ID="regionShort" runat="server" />)</td></tr>
    <tr><td>Postal code</td><td><asp:Label ID="postal" runat="server" /></td></tr>
    <tr><td>Country</td><td><asp:Label ID="country" runat="server" /> (<asp:Label ID="countryShort" runat="server" />)</td></tr>
    <tr><td>Phone</td><td><asp:Label ID="phone" runat="server" /></td></tr>
    <tr><td>Employees</td><td><asp:Label ID="employees" runat="server" /></td></tr>
    <tr><td>Revenue</td><td><asp:Label ID="revenue" runat="server" /></td></tr>
    <tr><td>SIC group</td><td><asp:Label ID="sicGroup" runat="server" /> <asp:Label ID="sicCode" runat="server" /></td></tr>
    <tr><td>Category</td><td><asp:Label ID="category" runat="server" /></td></tr>
    <tr><td>NAICS group</td><td><asp:Label ID="naicsGroup" runat="server" /> <asp:Label ID="naicsCode" runat="server" /></td></tr>
    <tr><td>Category 2</td><td><asp:Label ID="category2" runat="server" /></td></tr>
    <tr><td>Latitude, longitude</td><td><asp:Label ID="latitude" runat="server" />, <asp:Label ID="longitude" runat="server" /></td></tr>
    <tr><td>Confidence</td><td><asp:Label ID="confidence" runat="server" /></td></tr>
    <tr><td>ISP</td><td><asp:Label ID="isISP" runat="server" /></td></tr>
    <tr><td>Wi-Fi</td><td><asp:Label ID="isWifi" runat="server" /></td></tr>
</table>
