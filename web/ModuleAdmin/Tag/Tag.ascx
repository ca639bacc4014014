<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Tag.Tag" %>
<p>
    <asp:Label runat="server" AssociatedControlID="txtTag" Text="Tag:" />
    <asp:TextBox ID="txtTag" runat="server" />
    <asp:RequiredFieldValidator ID="rfvTag" runat="server" ControlToValidate="txtTag" Display="Dynamic" ErrorMessage="Enter the tag." />
</p>
<p><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></p>
