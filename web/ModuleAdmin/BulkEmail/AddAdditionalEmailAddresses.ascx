<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.AddAdditionalEmailAddresses" %>
<p><asp:Label ID="lblText" runat="server" Text="E-mail addresses, separated by commas:" /><br />
    <asp:TextBox ID="txtEmailList" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /></p>
<p>Or from an Excel file: <asp:FileUpload ID="fuEmailListExcel" runat="server" />
    <asp:RequiredFieldValidator ID="rfvEmailListExcel" runat="server" ControlToValidate="fuEmailListExcel" ValidationGroup="upload" ErrorMessage="Choose a file." Display="Dynamic" />
    <asp:Button ID="btnUpload" runat="server" Text="Read" ValidationGroup="upload" OnClick="btnUpload_OnClick" /><br />
    <asp:Label ID="lblEmailListExcelFormat" runat="server" Text="An .xls or .xlsx file;" />
    <asp:Label ID="lblEmailExcelListColumns" runat="server" Text="the addresses in its first column, from the first row." /></p>
