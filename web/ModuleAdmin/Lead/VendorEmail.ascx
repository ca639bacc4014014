<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Lead.VendorEmail" %>
<asp:HiddenField ID="hdnEmailId" runat="server" />
<table>
    <tr><td>E-mail</td><td><asp:TextBox ID="txtEmail" runat="server" Columns="40" />
        <asp:CustomValidator ID="emailAddressValidator" runat="server" ControlToValidate="txtEmail" ValidateEmptyText="true"
            ErrorMessage="Please enter a valid e-mail address." Display="Dynamic" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
</table>
