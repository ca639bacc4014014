<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.AssignAdminUsersForVendors" MasterPageFile="~/MasterPage.master" Title="Assign Admin Users for Vendors" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Assign Admin Users for Vendors</h1>
    <table class="form">
        <tr>
            <td>Admin user</td>
            <td>
                <asp:DropDownList ID="ddlAdminUsers" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAdminUsers_SelectedIndexChanged" />
                <asp:HiddenField ID="hdnAdminUser" runat="server" />
                <asp:Literal ID="ltlSelectedAdminUsersRole" runat="server" />
            </td>
        </tr>
        <tr>
            <td>Vendor id</td>
            <td>
                <asp:TextBox ID="txtVendor" runat="server" Width="80" />
                <asp:HiddenField ID="hdnVendor" runat="server" />
                <asp:Button ID="btnAddVendor" runat="server" Text="Add" OnClick="btnAddVendor_Click" />
            </td>
        </tr>
        <tr>
            <td>Vendors</td>
            <td>
                <asp:ListBox ID="lstbSelectedVendors" runat="server" Rows="6" Width="300" />
                <asp:HiddenField ID="hdnSelectedVendors" runat="server" />
                <asp:HiddenField ID="hdnRemovedVendors" runat="server" />
                <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" />
            </td>
        </tr>
    </table>
    <p>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
    </p>
</asp:Content>
