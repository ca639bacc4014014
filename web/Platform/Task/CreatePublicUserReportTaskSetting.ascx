<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.CreatePublicUserReportTaskSetting" %>
<table class="form">
    <tr><th>Download path</th><td><asp:TextBox ID="txtDownloadPath" runat="server" /> <asp:RequiredFieldValidator ID="rfvDownloadPath" runat="server" ControlToValidate="txtDownloadPath" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /> <asp:CompareValidator ID="cvBatchSize" runat="server" ControlToValidate="txtBatchSize" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
</table>
