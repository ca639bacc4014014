<%@ Page Language="C#" Inherits="EvlaRix.SessionTimeout" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>EvlaRix - Session expired</title>
    <link href="css/site.css" rel="stylesheet" type="text/css" />
</head>
<body>
    <form id="form1" runat="server">
        <h1>EvlaRix</h1>
        <p>Your session has expired. Please sign in again.</p>
        <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
    </form>
</body>
</html>
