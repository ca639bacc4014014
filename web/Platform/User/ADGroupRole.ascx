<%@ Control Language="C#" Inherits="EvlaRix.Platform.User.ADGroupRole" %>
<asp:HiddenField ID="hdnADgroupRoleId" runat="server" />
<table>
    <tr><td>Domain user group</td><td>
        <asp:DropDownList ID="ddlDomainUserGroup" runat="server" />
        <asp:RequiredFieldValidator ID="rfvDomainUserGroup" runat="server" ControlToValidate="ddlDomainUserGroup"
            ErrorMessage="Choose a domain user group (the Active Directory groups are listed when Active Directory is on)." Display="Dynamic" />
    </td></tr>
    <tr><td>Role</td><td><asp:DropDownList ID="ddlRole" runat="server" /></td></tr>
    <tr><td>Site</td><td><asp:DropDownList ID="ddlSite" runat="server" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
</table>
