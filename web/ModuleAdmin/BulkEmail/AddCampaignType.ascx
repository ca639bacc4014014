<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.AddCampaignType" %>
<asp:HiddenField ID="hdnCampaignTypeName" runat="server" />
<asp:HiddenField ID="hdnScheduleId" runat="server" />
<table class="form">
    <tr><th>Bulk e-mail type</th><td><asp:DropDownList ID="ddlBulkEmailType" runat="server" OnSelectedIndexChanged="ddlBulkEmailType_SelectedIndexChanged" />
        <asp:RequiredFieldValidator ID="rfvBulkEmailType" runat="server" ControlToValidate="ddlBulkEmailType" ErrorMessage="Choose the bulk e-mail type." Display="Dynamic" /></td></tr>
    <tr><th>Name</th><td><asp:TextBox ID="txtCampaignType" runat="server" Columns="40" />
        <asp:RequiredFieldValidator ID="revEmailPerUser" runat="server" ControlToValidate="txtCampaignType" ErrorMessage="Enter the name." Display="Dynamic" /></td></tr>
    <tr><th>E-mail provider</th><td><asp:DropDownList ID="ddlEmailProvider" runat="server" /></td></tr>
    <tr><th>From name</th><td><asp:TextBox ID="txtFromName" runat="server" Columns="40" />
        <asp:RequiredFieldValidator ID="rfvFromName" runat="server" ControlToValidate="txtFromName" ErrorMessage="Enter the sender's name." Display="Dynamic" /></td></tr>
    <tr><th>From e-mail</th><td><asp:TextBox ID="txtFromEmail" runat="server" Columns="40" />
        <asp:CustomValidator ID="emailAddressValidator" runat="server" ControlToValidate="txtFromEmail" ErrorMessage="Enter an e-mail address." Display="Dynamic" /></td></tr>
    <tr><th>Subject</th><td><asp:TextBox ID="txtSubjectLine" runat="server" Columns="60" />
        <asp:RequiredFieldValidator ID="rfvSubjectLine" runat="server" ControlToValidate="txtSubjectLine" ErrorMessage="Enter the subject." Display="Dynamic" /></td></tr>
    <tr><th>Preheader text</th><td><asp:TextBox ID="txtPreheaderText" runat="server" Columns="60" /></td></tr>
    <tr><th>E-mails per user</th><td><asp:TextBox ID="txtEmailPerUser" runat="server" Columns="5" />
        <asp:CompareValidator ID="cvEmailPerUser" runat="server" ControlToValidate="txtEmailPerUser" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number." Display="Dynamic" /></td></tr>
    <tr><th></th><td><asp:CheckBox ID="chkSiteContentDriven" runat="server" Text="Site content driven" />
        <asp:CheckBox ID="chkUniquePerUser" runat="server" Text="Unique per user" />
        <asp:CheckBox ID="chkRecurring" runat="server" Text="Recurring" />
        <asp:CheckBox ID="chkVendorSpecific" runat="server" Text="Vendor specific" />
        <asp:CheckBox ID="chkEnabledRecipientCapped" runat="server" Text="Recipients capped" />
        <asp:CheckBox ID="chkEnable" runat="server" Text="Enabled" Checked="true" /></td></tr>
</table>
