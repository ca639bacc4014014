<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Reviews.ReviewEmailTemplateView" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Review E-mail</title></head>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="phView" runat="server" />
    </form>
</body>
</html>
