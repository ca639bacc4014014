<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorConsolidation" MasterPageFile="~/MasterPage.master" Title="Vendor Consolidation" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Vendor Consolidation</h1>
    <table class="form">
        <tr>
            <td>Source vendor id</td>
            <td>
                <asp:TextBox ID="txtSourceVendor" runat="server" AutoPostBack="true" OnTextChanged="txtSourceVendor_TextChanged" />
                <asp:HiddenField ID="hdnSourceVendor" runat="server" />
                <asp:Literal ID="ltlSourceVendorType" runat="server" /><asp:Literal ID="ltlSourceVendor" runat="server" />
            </td>
        </tr>
        <tr>
            <td>Target vendor id</td>
            <td>
                <asp:TextBox ID="txtTargetVendor" runat="server" AutoPostBack="true" OnTextChanged="txtTargetVendor_TextChanged" />
                <asp:HiddenField ID="hdnTargetVendor" runat="server" />
                <asp:Literal ID="ltlTargetVendorType" runat="server" /><asp:Literal ID="ltlTargetVendor" runat="server" />
            </td>
        </tr>
    </table>
    <p>
        <asp:Button ID="btnAddAsChild" runat="server" Text="Add as Child" OnClick="btnAddAsChild_Click" />
        <asp:Button ID="btnMove" runat="server" Text="Move" OnClick="btnMove_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
    </p>
</asp:Content>
