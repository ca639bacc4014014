<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.SegmentRecipientDownload" %>
<p><asp:RadioButton ID="rdbXls" runat="server" GroupName="format" Text=".xls" />
    <asp:RadioButton ID="rdbXlsx" runat="server" GroupName="format" Text=".xlsx" Checked="true" /></p>
<p><asp:CheckBox ID="chkRegenerate" runat="server" Text="Make the report anew" /></p>
<p><asp:Button ID="btnSummaryDownload" runat="server" Text="Download the recipients" CausesValidation="false" OnClick="btnSummaryDownload_Click" />
    <asp:Button ID="btnFullDownload" runat="server" Text="Download the full report" CausesValidation="false" OnClick="btnFullDownload_Click" /></p>
