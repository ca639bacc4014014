<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.SpiderManagement.EditIPAddress" %>
<table>
    <tr><td><asp:RadioButton ID="rbIpText" runat="server" GroupName="ipKind" Text="IP address" AutoPostBack="true" OnCheckedChanged="rbIPTextCheckedChanged" /></td><td>
        <asp:TextBox ID="txtIPAddress" runat="server" />
        <asp:RequiredFieldValidator ID="rfvIPAddress" runat="server" ControlToValidate="txtIPAddress" ErrorMessage="Please enter an IP address." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revIPAddress" runat="server" ControlToValidate="txtIPAddress"
            ValidationExpression="^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$|^[0-9a-fA-F:]*:[0-9a-fA-F:]*$"
            ErrorMessage="Please enter a valid IP address." Display="Dynamic" />
    </td></tr>
    <tr><td><asp:RadioButton ID="rbRangeText" runat="server" GroupName="ipKind" Text="IP range" AutoPostBack="true" OnCheckedChanged="rbRangeTextCheckedChanged" /></td><td>
        <asp:TextBox ID="txtRangeStart" runat="server" />
        <asp:RequiredFieldValidator ID="rfRangeStart" runat="server" ControlToValidate="txtRangeStart" ErrorMessage="Please enter the first address." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revRangeStart" runat="server" ControlToValidate="txtRangeStart" ValidationExpression="^(\d{1,3}\.){3}\d{1,3}$"
            ErrorMessage="Please enter a valid IP address." Display="Dynamic" />
        to
        <asp:TextBox ID="txtRangeEnd" runat="server" />
        <asp:RequiredFieldValidator ID="rfRangeEnd" runat="server" ControlToValidate="txtRangeEnd" ErrorMessage="Please enter the last address." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revRangeEnd" runat="server" ControlToValidate="txtRangeEnd" ValidationExpression="^(\d{1,3}\.){3}\d{1,3}$"
            ErrorMessage="Please enter a valid IP address." Display="Dynamic" />
    </td></tr>
    <tr><td>Status</td><td><asp:DropDownList ID="ddlStatus" runat="server" /></td></tr>
    <tr><td>Group</td><td><asp:DropDownList ID="ddlGroup" runat="server" /></td></tr>
    <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
    <tr><td>Owner</td><td><asp:TextBox ID="txtOwner" runat="server" /></td></tr>
    <tr><td>Country</td><td><asp:TextBox ID="txtCountry" runat="server" /></td></tr>
    <tr><td>Access code</td><td><asp:TextBox ID="accessCodeTextBox" runat="server" /></td></tr>
</table>
