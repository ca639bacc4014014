<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.SpiderManagement.EditIPGroup" %>
<asp:HiddenField ID="hdnThreatProviderSelect" runat="server" />
<asp:HiddenField ID="hdnThreatScore" runat="server" />
<asp:HiddenField ID="hdnVisitorType" runat="server" />
<table>
    <tr><td><asp:Literal ID="ltlIpGroupName" runat="server" Text="Name" /></td><td>
        <asp:TextBox ID="txtIpGroupName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvGroupName" runat="server" ControlToValidate="txtIpGroupName" ErrorMessage="Please enter a name." Display="Dynamic" />
    </td></tr>
    <tr><td><asp:Literal ID="ltlDescription" runat="server" Text="Description" /></td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
    <tr><td><asp:Label ID="lblEnableIpGroup" runat="server" Text="Enabled" /></td><td><asp:CheckBox ID="chkIpGroupEnabled" runat="server" /></td></tr>
    <tr><td><asp:Label ID="lblSelectRule" runat="server" Text="Combine the thresholds with" /></td><td><asp:DropDownList ID="ddlThratProviderSelect" runat="server" /></td></tr>
    <tr><td><asp:Label ID="lblThreatScore" runat="server" Text="Threat score threshold" /></td><td>
        <asp:TextBox ID="txtThreatScore" runat="server" />
        <asp:CompareValidator ID="cvTreatScore" runat="server" ControlToValidate="txtThreatScore" Operator="DataTypeCheck" Type="Double" ErrorMessage="A number." Display="Dynamic" />
    </td></tr>
    <tr><td><asp:Label ID="lblVisitorType" runat="server" Text="Visitor type threshold" /></td><td>
        <asp:TextBox ID="txtVisitorType" runat="server" />
        <asp:CompareValidator ID="cvVisitorType" runat="server" ControlToValidate="txtVisitorType" Operator="DataTypeCheck" Type="Double" ErrorMessage="A number." Display="Dynamic" />
    </td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" />
