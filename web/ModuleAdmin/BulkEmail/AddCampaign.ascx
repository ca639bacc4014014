<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.AddCampaign" %>
<asp:HiddenField ID="hdnVendorId" runat="server" />
<asp:HiddenField ID="hdnStatus" runat="server" />
<table class="form">
    <tr><th>Name</th><td><asp:TextBox ID="txtName" runat="server" Columns="50" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Enter the name." Display="Dynamic" /></td></tr>
    <tr><th>Campaign type</th><td><asp:DropDownList ID="ddlCampaignTypes" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCampaignTypes_SelectedIndexChanged" />
        <asp:RequiredFieldValidator ID="rfvCampaignTypes" runat="server" ControlToValidate="ddlCampaignTypes" ErrorMessage="Choose the campaign type." Display="Dynamic" /></td></tr>
    <tr><th>HTML template</th><td><asp:DropDownList ID="ddlHtmlTemplate" runat="server" />
        <asp:RequiredFieldValidator ID="rfvHtmlTemplate" runat="server" ControlToValidate="ddlHtmlTemplate" ErrorMessage="Choose the HTML template." Display="Dynamic" /></td></tr>
    <tr><th>Text template</th><td><asp:DropDownList ID="ddlTextTemplate" runat="server" /></td></tr>
    <tr><th>Visibility</th><td><asp:RadioButtonList ID="rblPrivate" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="0" Text="Public" Selected="True" /><asp:ListItem Value="1" Text="Private" /></asp:RadioButtonList></td></tr>
    <tr><th>Vendor</th><td><asp:TextBox ID="txtVendorName" runat="server" Enabled="false" /></td></tr>
    <tr><th>From name</th><td><asp:TextBox ID="txtFromName" runat="server" Columns="40" />
        <asp:RequiredFieldValidator ID="rfvFromName" runat="server" ControlToValidate="txtFromName" ErrorMessage="Enter the sender's name." Display="Dynamic" /></td></tr>
    <tr><th>From e-mail</th><td><asp:TextBox ID="txtFromEmail" runat="server" Columns="40" />
        <asp:RegularExpressionValidator ID="emailAddressValidator" runat="server" ControlToValidate="txtFromEmail" ValidationExpression="^[^@\s]+@[^@\s]+$" ErrorMessage="Enter an e-mail address." Display="Dynamic" /></td></tr>
    <tr><th>Subject</th><td><asp:TextBox ID="txtSubjectLine" runat="server" Columns="60" />
        <asp:RequiredFieldValidator ID="rfvSubjectLine" runat="server" ControlToValidate="txtSubjectLine" ErrorMessage="Enter the subject." Display="Dynamic" /></td></tr>
    <tr><th>Preheader text</th><td><asp:TextBox ID="txtPreheaderText" runat="server" Columns="60" /></td></tr>
    <tr><th>Scheduled (MM/dd/yyyy HH:mm)</th><td><asp:TextBox ID="txtCampaignScheduledDate" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCampaignScheduledDate" runat="server" ControlToValidate="txtCampaignScheduledDate" Enabled="false" ErrorMessage="Enter the date." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revCampaignScheduleDate" runat="server" ControlToValidate="txtCampaignScheduledDate" ValidationExpression="^\d{2}/\d{2}/\d{4} \d{2}:\d{2}$" ErrorMessage="MM/dd/yyyy HH:mm" Display="Dynamic" /></td></tr>
    <tr><th>Deployed</th><td><asp:TextBox ID="txtCampaignDeployedDate" runat="server" Enabled="false" /></td></tr>
    <tr><th>Provider campaign id</th><td><asp:TextBox ID="txtProviderCampaignId" runat="server" /></td></tr>
    <tr><th>Recipients capped at</th><td><asp:TextBox ID="txtRecipientCapped" runat="server" Columns="6" />
        <asp:RegularExpressionValidator ID="revRecipientCapped" runat="server" ControlToValidate="txtRecipientCapped" ValidationExpression="^\d{1,9}$" ErrorMessage="A number." Display="Dynamic" /></td></tr>
    <tr><th></th><td><asp:CheckBox ID="errorState" runat="server" Text="Error state" /> <asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
    <tr><th>Special comments</th><td><asp:TextBox ID="txtSpecialComments" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></td></tr>
</table>
<div id="statusPanel" runat="server">Status <asp:DropDownList ID="ddlStatus" runat="server" /><asp:Label ID="lblStatus" runat="server" Visible="false" /></div>
