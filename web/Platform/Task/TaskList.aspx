<%@ Page Language="C#" Inherits="EvlaRix.Platform.Task.TaskList" MasterPageFile="~/MasterPage.master" %>
<%@ Register TagPrefix="vp" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="smScript" runat="server" />
    <h1><asp:Label ID="lblHeader" runat="server" /></h1>
    <table class="form">
        <tr><th>Site</th><td><asp:DropDownList ID="ddlSites" runat="server"><asp:ListItem Value="-1" Text="All" /></asp:DropDownList>
            <asp:RequiredFieldValidator ID="rfvSite" runat="server" ControlToValidate="ddlSites" ErrorMessage="Select a site." Display="Dynamic" /></td></tr>
        <tr><th>Type</th><td><asp:DropDownList ID="ddlTaskType" runat="server"><asp:ListItem Value="-1" Text="All" /></asp:DropDownList>
            <asp:RequiredFieldValidator ID="rfvTaskType" runat="server" ControlToValidate="ddlTaskType" ErrorMessage="Select a type." Display="Dynamic" /></td></tr>
        <tr><th>Status</th><td><asp:DropDownList ID="ddlTaskStatus" runat="server"><asp:ListItem Value="-1" Text="All" /></asp:DropDownList></td></tr>
        <tr><th>Name</th><td><asp:TextBox ID="txtTaskName" runat="server" /></td></tr>
    </table>
    <p>
        <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApply_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
        <asp:HyperLink ID="lnkAddTask" runat="server" CssClass="aDialog" Text="Add task" />
    </p>
    <%-- Settings, Triggers, History and Reset work through AjaxService (Js/TaskList.js). --%>
    <table class="grid" id="taskList">
        <tr><th>Name</th><th>Type</th><th>Site</th><th>Last run status</th><th>Enabled</th><th></th></tr>
        <asp:Repeater ID="rptTaskList" runat="server" OnItemDataBound="rptTaskList_ItemDataBound" OnItemCommand="rptTaskList_ItemCommand">
            <ItemTemplate>
                <tr data-task-id="<%# Eval("Id") %>">
                    <td><%# HttpUtility.HtmlEncode(Eval("TaskName")) %></td>
                    <td><asp:Label ID="lblTaskType" runat="server" /></td>
                    <td><asp:Label ID="lblSite" runat="server" /></td>
                    <td><span class="<%# GetStatusCode(Container.DataItem) %>"><%# GetStatusCode(Container.DataItem).Split(' ')[0] %></span></td>
                    <td><asp:CheckBox ID="chkTaskEnable" runat="server" Enabled="false" /></td>
                    <td>
                        <a class="aDialog" href="<%# ResolveUrl("~/DialogHost.aspx?pconid=174&tid=" + Eval("Id")) %>">Edit</a>
                        <asp:HyperLink ID="lnkSettings" runat="server" CssClass="taskSettings" NavigateUrl="#" Text="Settings" />
                        <asp:HyperLink ID="lnkAddTrigger" runat="server" CssClass="aDialog" Text="Add trigger" />
                        <a class="taskTriggers" href="#">Triggers</a>
                        <a class="taskHistory" href="#">History</a>
                        <a class="taskReset" href="#">Reset</a>
                        <asp:LinkButton ID="lbtnDeleteTask" runat="server" CommandName="DeleteTask" Text="Delete" CausesValidation="false"
                            OnClientClick="return confirm('Delete the task?');" />
                    </td>
                </tr>
                <tr class="taskDetails" style="display: none"><td colspan="6"></td></tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <vp:Pager ID="PagerTaskList" runat="server" OnPageIndexClickEvent="pagerTaskList_PageIndexClick" />
    <script src="<%= ResolveUrl("~/Js/TaskList.js") %>" type="text/javascript"></script>
</asp:Content>
