<%@ Page Language="C#" Inherits="EvlaRix.UnauthorizedAccess" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>EvlaRix - Not allowed</title>
    <link href="css/site.css" rel="stylesheet" type="text/css" />
</head>
<body>
    <h1>EvlaRix</h1>
    <p>You are not allowed to use that page. Ask an administrator for the role that it needs.</p>
    <p><a href="Default.aspx">Home</a></p>
</body>
</html>
