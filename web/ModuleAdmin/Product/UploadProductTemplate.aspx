<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.UploadProductTemplate" MasterPageFile="~/MasterPage.master" Title="Product Template Upload" AutoEventWireup="true" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Product Template Upload</h1>
    <div id="divDownloadFile" runat="server"><asp:LinkButton ID="lbtnDownloadExcel" runat="server" Visible="false" OnClick="lbtnDownloadExcel_Click" CausesValidation="false" /></div>
    <p>Upload a filled product template (xls or xlsx): its products are staged by the background program and wait in
        <a href="../bulkProductUpload.aspx">Review/Save Uploaded Products</a> to be saved.</p>
    <table class="form">
        <tr>
            <td>Product template</td>
            <td>
                <asp:FileUpload ID="fuLoadPreExcel" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="fuLoadPreExcel" ErrorMessage="Select a file." Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <td>Vendors as</td>
            <td>
                <asp:DropDownList ID="ddlManuSeller" runat="server">
                    <asp:ListItem Text="Manufacturer" Value="Manufacturer" />
                    <asp:ListItem Text="Seller" Value="Seller" />
                </asp:DropDownList>
            </td>
        </tr>
    </table>
    <asp:Button ID="btnUploadFile" runat="server" Text="Upload" OnClick="btnUploadFile_Click" />
</asp:Content>
