<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.DailyRegisteredUserListTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /> <asp:RequiredFieldValidator ID="rfvBatchSize" runat="server" ControlToValidate="txtBatchSize" ErrorMessage="Required." Display="Dynamic" /> <asp:CompareValidator ID="cvBatchSize" runat="server" ControlToValidate="txtBatchSize" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>E-mail subject</th><td><asp:TextBox ID="txtEmailSubject" runat="server" /> <asp:RequiredFieldValidator ID="rfvEmailSubject" runat="server" ControlToValidate="txtEmailSubject" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Days of interest</th><td><asp:TextBox ID="txtDaysOfInterest" runat="server" /> <asp:CompareValidator ID="cvDaysOfInterest" runat="server" ControlToValidate="txtDaysOfInterest" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>Recipient e-mails</th><td><asp:TextBox ID="txtRecipientEmail" runat="server" /> <asp:RequiredFieldValidator ID="rfvRecipientEmail" runat="server" ControlToValidate="txtRecipientEmail" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Excel format</th><td><asp:DropDownList ID="ddlExcelFormat" runat="server"><asp:ListItem Value=".xls" /><asp:ListItem Value=".xlsx" /></asp:DropDownList></td></tr>
    <tr><th>Field grouping XML</th><td><asp:TextBox ID="txtFieldGroupingXML" runat="server" TextMode="MultiLine" Rows="5" /></td></tr>
</table>
