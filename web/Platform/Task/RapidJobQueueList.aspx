<%@ Page Language="C#" Inherits="EvlaRix.Platform.Task.RapidJobQueueList" MasterPageFile="~/MasterPage.master" %>
<%@ Register TagPrefix="vp" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Rapid Consumer Job Queue</h1>
    <table class="form">
        <%-- The vendor's name is a look-up (the content picker, through AjaxService) that sets its id, which filters. --%>
        <tr><th>Vendor</th><td><asp:TextBox ID="vendorName" runat="server" /> id <asp:TextBox ID="vendorId" runat="server" /></td></tr>
        <tr><th>Action</th><td><asp:DropDownList ID="actionList" runat="server"><asp:ListItem Value="-1" Text="All" /></asp:DropDownList></td></tr>
    </table>
    <p>
        <asp:Button ID="filter" runat="server" Text="Filter" OnClick="filter_Click" />
        <asp:Button ID="reset" runat="server" Text="Reset" OnClick="reset_Click" />
        <asp:Button ID="refresh" runat="server" Text="Refresh" OnClick="refresh_Click" />
    </p>
    <asp:GridView ID="jobQueueList" runat="server" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid" EmptyDataText="The queue is empty."
        OnRowDataBound="JobQueueList_RowDataBound" OnSorting="jobQueueList_Sorting">
        <Columns>
            <asp:BoundField HeaderText="Id" DataField="Id" SortExpression="job_queue_id" />
            <asp:TemplateField HeaderText="Vendor" SortExpression="vendor_id"><ItemTemplate><asp:Label ID="vendorName" runat="server" /> (<%# Eval("VendorId") %>)</ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Action" DataField="Action" SortExpression="action" />
            <asp:BoundField HeaderText="Queued" DataField="Created" SortExpression="created" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" />
            <asp:TemplateField HeaderText="Status" SortExpression="completed"><ItemTemplate><%# EvlaRix.Platform.Task.RapidJobQueueList.GetStatusCode((VerticalPlatform.Core.Data.Entities.RapidJobQueue)Container.DataItem) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Error"><ItemTemplate><asp:Label ID="errorDescription" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="jobLog" runat="server" CssClass="aDialog" Text="Log" Visible="false" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <vp:Pager ID="queueListPager" runat="server" OnPageIndexClickEvent="QueueListPager_PageIndexClick" />
    <script src="<%= ResolveUrl("~/Js/JQuery/jquery.contentPicker.js") %>" type="text/javascript"></script>
    <script type="text/javascript">
        $(function () {
            $('input[id$=vendorName]').contentPicker({ siteId: VP.SiteId, pageSize: 10, type: 'Vendor', showName: true, bindings: $('input[id$=vendorId]') });
        });
    </script>
</asp:Content>
