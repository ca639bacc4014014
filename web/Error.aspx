<%@ Page Language="C#" Inherits="System.Web.UI.Page" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>EvlaRix - Error</title>
    <link href="css/site.css" rel="stylesheet" type="text/css" />
</head>
<body>
    <h1>EvlaRix</h1>
    <p>Something went wrong. Try again, or start again from the home page.</p>
    <p><a href="Default.aspx">Home</a></p>
</body>
</html>
