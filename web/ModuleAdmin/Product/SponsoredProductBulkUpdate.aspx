<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.SponsoredBulkUpdate" MasterPageFile="~/MasterPage.master" Title="Sponsored Products Bulk Update" AutoEventWireup="true" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Sponsored Products Bulk Update</h1>
    <p>A file of the vendor's products (columns Product Id, Catalog Number, Featured Status, Search Rank, Start Date, End Date): each
        row's product takes its featured status and search rank; an empty cell takes the default below.</p>
    <%-- The lists' items follow a first, empty one: their index is the value of SponsoredProductStartDate, SponsoredProductEndDate
         and SponsoredProductBulkUploadType. --%>
    <table class="form">
        <tr>
            <td>Default start date</td>
            <td>
                <asp:DropDownList ID="defaultStartDate" runat="server"><asp:ListItem Text="Select" Value="" /></asp:DropDownList>
                <asp:TextBox ID="otherStartDate" runat="server" />
                <asp:RequiredFieldValidator ID="reqStartDate" runat="server" ControlToValidate="defaultStartDate" ErrorMessage="Select the default start date." Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <td>Default end date</td>
            <td>
                <asp:DropDownList ID="defaultEndDate" runat="server"><asp:ListItem Text="Select" Value="" /></asp:DropDownList>
                <asp:TextBox ID="otherEndDate" runat="server" />
                <asp:RequiredFieldValidator ID="reqDefaultEndDate" runat="server" ControlToValidate="defaultEndDate" ErrorMessage="Select the default end date." Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <td>Default featured status</td>
            <td>
                <asp:DropDownList ID="defaultFeaturedStatus" runat="server"><asp:ListItem Text="Select" Value="" /></asp:DropDownList>
                <asp:RequiredFieldValidator ID="reqDefaultFeaturedStatus" runat="server" ControlToValidate="defaultFeaturedStatus" ErrorMessage="Select the default featured status." Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <td>Default search rank</td>
            <td>
                <asp:TextBox ID="defaultSearchRank" runat="server" />
                <asp:RequiredFieldValidator ID="reqSearchRank" runat="server" ControlToValidate="defaultSearchRank" ErrorMessage="Enter the default search rank." Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <td>Upload type</td>
            <td>
                <asp:DropDownList ID="uploadType" runat="server"><asp:ListItem Text="Select" Value="" /></asp:DropDownList>
                <asp:RequiredFieldValidator ID="reqUploadType" runat="server" ControlToValidate="uploadType" ErrorMessage="Select the upload type." Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <td>File</td>
            <td><asp:FileUpload ID="productExcelUpload" runat="server" /></td>
        </tr>
    </table>
    <asp:Button ID="btnProcessExcel" runat="server" Text="Process" OnClick="ProcessExcel_Click" />
    <asp:Button ID="btnCancelProduct" runat="server" Text="Cancel" OnClick="CancelProduct_Click" CausesValidation="false" />
    <asp:HiddenField ID="hdnSourceFileName" runat="server" />
    <asp:GridView ID="summaryGrid" runat="server" CssClass="grid" />
    <p>
        <asp:Label ID="confirmSaveMessage" runat="server" Visible="false" Text="Apply the file's products to production?" />
        <asp:Button ID="confirmToProduction" runat="server" Visible="false" Text="Confirm" OnClick="confirmToProduction_Click" CausesValidation="false" />
        <asp:Button ID="rejectToProduction" runat="server" Visible="false" Text="Reject" OnClick="rejectToProduction_Click" CausesValidation="false" />
    </p>
    <p>
        <asp:Label ID="saveMessage" runat="server" Visible="false" Text="The products are updated." />
        <asp:Button ID="downloadExcel" runat="server" Visible="false" Text="Download the result" OnClick="downloadExcel_Click" CausesValidation="false" />
    </p>
</asp:Content>
