<%@ Page Language="C#" Inherits="EvlaRix.Platform.User.UserProfile" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>My account</h1>
    <asp:Label ID="lblMessage" runat="server" CssClass="error" />
    <table>
        <tr><td>Salutation</td><td><asp:DropDownList ID="ddlSalutation" runat="server" /></td></tr>
        <tr><td>First name</td><td><asp:TextBox ID="txtFirstName" runat="server" /></td></tr>
        <tr><td>Last name</td><td><asp:TextBox ID="txtLastName" runat="server" /></td></tr>
        <tr><td>E-mail</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
        <tr><td>Institution</td><td><asp:TextBox ID="txtInstitution" runat="server" /></td></tr>
        <tr><td>Address line 1</td><td><asp:TextBox ID="txtAddressLine1" runat="server" /></td></tr>
        <tr><td>Address line 2</td><td><asp:TextBox ID="txtAddressLine2" runat="server" /></td></tr>
        <tr><td>City</td><td><asp:TextBox ID="txtCity" runat="server" /></td></tr>
        <tr><td>State</td><td><asp:TextBox ID="txtState" runat="server" /></td></tr>
        <tr><td>Postal code</td><td><asp:TextBox ID="txtPostal" runat="server" /></td></tr>
        <tr><td>Country</td><td><asp:DropDownList ID="ddlCountry" runat="server" /></td></tr>
        <tr><td>Phone</td><td><asp:TextBox ID="txtPhone" runat="server" /></td></tr>
    </table>
    <p>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:HyperLink ID="lnkResetPassword" runat="server" CssClass="aDialog" Text="Change password" />
    </p>
</asp:Content>
