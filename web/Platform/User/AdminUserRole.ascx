<%@ Control Language="C#" Inherits="EvlaRix.Platform.User.AdminUserRole" %>
<asp:HiddenField ID="hdnRoleId" runat="server" />
<p>
    Role name: <asp:TextBox ID="txtRoleName" runat="server" />
    <asp:RequiredFieldValidator ID="rfvRole" runat="server" ControlToValidate="txtRoleName" ErrorMessage="Role name required." Display="Dynamic" />
</p>
<p><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></p>
