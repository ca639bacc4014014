<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.SpiderManagement.EditUserAgent" %>
<table>
    <tr><td><asp:Literal ID="ltlUserAgentName" runat="server" Text="User agent" /></td><td>
        <asp:TextBox ID="txtUserAgentName" runat="server" Columns="60" />
        <asp:CheckBox ID="emptyAgentCheckBox" runat="server" Text="Empty user agent" AutoPostBack="true" OnCheckedChanged="emptyAgentCheckBox_CheckedChanged" />
        <asp:RequiredFieldValidator ID="rfvUserAgentName" runat="server" ControlToValidate="txtUserAgentName" ErrorMessage="Please enter a user agent." Display="Dynamic" />
    </td></tr>
    <tr><td><asp:Literal ID="ltlDescription" runat="server" Text="Description" /></td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
    <tr><td><asp:Literal ID="ltlBlocked" runat="server" Text="Blocked" /></td><td><asp:CheckBox ID="chkBlocked" runat="server" /></td></tr>
    <tr><td><asp:Literal ID="ltlFullNameMatch" runat="server" Text="Full name match" /></td><td><asp:CheckBox ID="chkFullNameMatch" runat="server" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" />
