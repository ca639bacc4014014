<%@ Control Language="C#" Inherits="EvlaRix.Platform.Report.ReportPager" %>
<div class="pager">
    <asp:LinkButton ID="lbtnPrevious" runat="server" Text="&lt; Previous" OnClick="lbtnPrevious_Click" />
    <asp:LinkButton ID="lbtnNext" runat="server" Text="Next &gt;" OnClick="lbtnNext_Click" />
    Total: <asp:Label ID="lblTotalRecords" runat="server" />
    Rows a page: <asp:TextBox ID="txtRowsPerPage" runat="server" Columns="4" />
    <asp:Button ID="btnRun" runat="server" Text="Run" OnClick="btnRun_Click" />
</div>
