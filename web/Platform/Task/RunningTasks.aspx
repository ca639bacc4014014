<%@ Page Language="C#" Inherits="EvlaRix.Platform.Task.RunningTasks" MasterPageFile="~/MasterPage.master" Title="Running Tasks" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Running Tasks</h1>
    <p><asp:Button ID="spawnToggle" runat="server" OnClick="spawnToggle_Click" /></p>
    <%-- The scheduler service's running tasks, through AjaxService.GetRunningTasks (Js/RunningTasks.js), every RefreshInterval seconds. --%>
    <div id="runningTasks" data-refresh-interval="<%= RefreshInterval %>"></div>
    <script src="<%= ResolveUrl("~/Js/RunningTasks.js") %>" type="text/javascript"></script>
</asp:Content>
