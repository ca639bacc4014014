<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.LeadEmailTemplateView" Title="Lead Confirmation E-mail" %>
<!DOCTYPE html>
<html>
<head id="head" runat="server"><title>Lead Confirmation E-mail</title></head>
<body>
    <asp:PlaceHolder ID="phView" runat="server" />
</body>
</html>
