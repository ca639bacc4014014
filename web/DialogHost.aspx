<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.PopupManager" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>EvlaRix</title>
    <link href="css/site.css" rel="stylesheet" type="text/css" />
    <script src="Js/Utility.js" type="text/javascript"></script>
    <script src="Js/JQuery/jquery-1.4.2.min.js" type="text/javascript"></script>
    <%-- jQuery UI, which the dialogs' jQuery UI add-ons need (the one-time trigger's jquery-ui-timepicker-addon.js). --%>
    <script src="Js/JQuery/jquery-ui-1.8.13.custom.min.js" type="text/javascript"></script>
    <script src="Js/PopupDialog.js" type="text/javascript"></script>
    <script src="Js/JQuery/jquery.contentPicker.js" type="text/javascript"></script>
    <script src="Js/Notify.js" type="text/javascript"></script>
</head>
<body class="dialogHost">
    <%-- The client variables that the dialogs' scripts read, as the master page sets them on the pages (the content pickers). --%>
    <script type="text/javascript">
        VP.ApplicationRoot = '<%= ResolveUrl("~/") %>';
        VP.AjaxWebServiceUrl = '<%= ResolveUrl("~/Services/AjaxService.asmx") %>';
        <% VerticalPlatform.Admin.Web.AdminContext context = VerticalPlatform.Admin.Web.AdminContext.Current; if (context != null && context.Site != null) { %>VP.SiteId = <%= context.Site.Id %>;<% } %>
    </script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
        <asp:PlaceHolder ID="phPopupContainer" runat="server" />
    </form>
</body>
</html>
