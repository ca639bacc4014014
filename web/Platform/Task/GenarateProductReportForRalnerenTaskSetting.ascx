<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.GenarateProductReportForRalnerenTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="batchSize" runat="server" /></td></tr>
    <tr><th>CSV size</th><td><asp:TextBox ID="csvSize" runat="server" /></td></tr>
    <tr><th>S3 bucket url</th><td><asp:TextBox ID="s3BucketUrl" runat="server" /></td></tr>
</table>
