<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.DownloadBulkEmailSubscriberListTaskSetting" %>
<table class="form">
    <tr><th>Bulk e-mail type</th><td><asp:DropDownList ID="ddlBulkEmailType" runat="server" /></td></tr>
    <tr><th>Download path</th><td><asp:TextBox ID="txtDownloadPath" runat="server" /> <asp:RequiredFieldValidator ID="rfvDownloadPath" runat="server" ControlToValidate="txtDownloadPath" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /> <asp:CompareValidator ID="cvBatchSize" runat="server" ControlToValidate="txtBatchSize" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number, please." Display="Dynamic" /></td></tr>
    <tr><th>Excel format</th><td><asp:RadioButton ID="rdbXls" runat="server" GroupName="excelFormat" Text=".xls" /> <asp:RadioButton ID="rdbXlsx" runat="server" GroupName="excelFormat" Text=".xlsx" /></td></tr>
</table>
