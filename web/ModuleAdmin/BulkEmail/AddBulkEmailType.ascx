<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.AddBulkEmailType" %>
<table class="form">
    <tr><th>Name</th><td><asp:TextBox ID="txtName" runat="server" Columns="40" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Enter the name." Display="Dynamic" /></td></tr>
    <tr><th>E-mail provider</th><td><asp:DropDownList ID="ddlEmailProvider" runat="server" /></td></tr>
    <tr><th>E-mails per user</th><td><asp:TextBox ID="txtEmailsPerUser" runat="server" Columns="5" />
        <asp:CompareValidator ID="cvEmailsPerUser" runat="server" ControlToValidate="txtEmailsPerUser" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number." Display="Dynamic" /></td></tr>
    <tr><th></th><td><asp:CheckBox ID="chkUnique" runat="server" Text="Unique per user" /></td></tr>
    <tr><th></th><td><asp:CheckBox ID="chkVendorSpecific" runat="server" Text="Vendor specific" /></td></tr>
    <tr><th></th><td><asp:CheckBox ID="chkSiteContentDriven" runat="server" Text="Site content driven" /></td></tr>
    <tr><th></th><td><asp:CheckBox ID="chkRecuring" runat="server" Text="Recurring" /></td></tr>
    <tr><th></th><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" /></td></tr>
</table>
