<%@ Control Language="C#" Inherits="EvlaRix.Platform.PredefinedPage" %>
<table class="form">
    <tr><th>Name</th><td><asp:TextBox ID="txtName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Enter the page's name." Display="Dynamic" /></td></tr>
    <tr><th>Enabled</th><td><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></td></tr>
</table>
