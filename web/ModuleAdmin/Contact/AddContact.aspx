<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Contact.AddContact" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Add Contacts</title>
    <link href="../../css/site.css" rel="stylesheet" type="text/css" />
</head>
<body>
    <form id="form1" runat="server">
        <h1>Add Contacts</h1>
        <p><a href="../../Default.aspx">Home</a></p>
        <asp:GridView ID="gvAddress" runat="server" CssClass="grid" />
        <asp:Panel ID="pnlAddress" runat="server">
            <table class="form">
                <tr><td><asp:Label runat="server" AssociatedControlID="ddlContactType" Text="Contact type:" /></td><td><asp:DropDownList ID="ddlContactType" runat="server" /></td></tr>
                <tr><td><asp:Label runat="server" AssociatedControlID="txtCompany" Text="Company:" /></td><td><asp:TextBox ID="txtCompany" runat="server" /></td></tr>
                <tr><td><asp:Label runat="server" AssociatedControlID="txtAttention" Text="Attention:" /></td><td><asp:TextBox ID="txtAttention" runat="server" /></td></tr>
                <tr><td><asp:Label runat="server" AssociatedControlID="txtAddress1" Text="Address:" /></td><td><asp:TextBox ID="txtAddress1" runat="server" /></td></tr>
                <tr><td><asp:Label runat="server" AssociatedControlID="txtAddress2" Text="" /></td><td><asp:TextBox ID="txtAddress2" runat="server" /></td></tr>
                <tr><td><asp:Label runat="server" AssociatedControlID="txtCity" Text="City:" /></td><td><asp:TextBox ID="txtCity" runat="server" /></td></tr>
                <tr><td><asp:Label runat="server" AssociatedControlID="txtState" Text="State:" /></td><td><asp:TextBox ID="txtState" runat="server" /></td></tr>
                <tr><td><asp:Label runat="server" AssociatedControlID="txtPostalCode" Text="Postal code:" /></td><td><asp:TextBox ID="txtPostalCode" runat="server" /></td></tr>
                <tr><td><asp:Label runat="server" AssociatedControlID="txtCountry" Text="Country:" /></td><td><asp:TextBox ID="txtCountry" runat="server" /></td></tr>
            </table>
            <asp:Button ID="btnAddAddress" runat="server" Text="Add address" />
            <asp:Button ID="btnCancelAddress" runat="server" Text="Cancel" />
        </asp:Panel>
    </form>
</body>
</html>
