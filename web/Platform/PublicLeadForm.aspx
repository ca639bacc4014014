<%@ Page Language="C#" Inherits="EvlaRix.Rapid.PublicLeadForm" Title="Lead Form" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Lead Form</title>
    <link href="~/css/site.css" rel="stylesheet" type="text/css" />
</head>
<body>
    <script src="../Js/JQuery/jquery-1.4.2.min.js" type="text/javascript"></script>
    <script src="../Js/PublicLeadForm.js" type="text/javascript"></script>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="phContent" runat="server" />
    </form>
</body>
</html>
