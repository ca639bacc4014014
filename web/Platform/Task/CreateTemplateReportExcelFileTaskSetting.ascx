<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.CreateTemplateReportExcelFileTaskSetting" %>
<table class="form">
    <tr><th>Download path</th><td><asp:TextBox ID="txtDownloadPath" runat="server" /> <asp:RequiredFieldValidator ID="rfvDownloadPath" runat="server" ControlToValidate="txtDownloadPath" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
</table>
