<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.RegistrationEmailView" Title="Registration E-mail" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Registration E-mail</title></head>
<body>
    <asp:PlaceHolder ID="emailTemplatePlaceholder" runat="server" />
</body>
</html>
