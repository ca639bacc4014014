<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.ExcelReportDownloadList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="Label1" runat="server" Text="Excel Report Download" /></h1>
    <p><asp:LinkButton ID="lbtnDownloadExcelReport" runat="server" OnClick="lbtnDownloadExcelReport_Click" /></p>
</asp:Content>
