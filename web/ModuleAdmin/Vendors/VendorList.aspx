<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorList" MasterPageFile="~/MasterPage.master" Title="Vendor List" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" /></h1>
    <asp:Label ID="lblError" runat="server" CssClass="error" />
    <asp:HiddenField ID="hdnVendorId" runat="server" />
    <input type="hidden" id="hdnExcelVendorId" runat="server" />
    <asp:Panel ID="pnlVendorList" runat="server">
        <div class="search">
            Vendor: <asp:TextBox ID="txtSearchVendors" runat="server" />
            Id: <asp:TextBox ID="txtSearchVendorId" runat="server" Width="60" />
            <asp:Button ID="btnSearchVendors" runat="server" Text="Search" OnClick="btnSearchVendors_Click" />
            <asp:Button ID="btnAllVendors" runat="server" Text="All Vendors" OnClick="btnAllVendors_Click" />
        </div>
        <p>
            Show: <asp:DropDownList ID="ddlFilterBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFilterBy_SelectedIndexChanged" />
            Sales person: <asp:DropDownList ID="ddlSalesPerson" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSalesPerson_SelectedIndexChanged" />
            Media coordinator: <asp:DropDownList ID="ddlMediaCoordinator" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMediaCoordinator_SelectedIndexChanged" />
        </p>
        <div id="divBtnAddVendor" runat="server">
            <asp:Button ID="btnAddNew" runat="server" Text="Add Vendor" OnClick="btnNewVendor_Click" />
        </div>
        <asp:GridView ID="gvVendors" runat="server" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid"
            OnRowDataBound="gvVendors_RowDataBound" OnRowCommand="gvVendors_RowCommand" OnSorting="gvVendors_Sorting">
            <Columns>
                <asp:BoundField DataField="Id" HeaderText="Id" SortExpression="Id" />
                <asp:TemplateField HeaderText="Name" SortExpression="Name"><ItemTemplate><asp:Label ID="lblVendorName" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Parent Vendor"><ItemTemplate><asp:Label ID="lblParentVendor" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Rank" SortExpression="Rank"><ItemTemplate><asp:Label ID="lblRank" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Status" SortExpression="Enabled"><ItemTemplate><%# (bool)Eval("Enabled") ? "Enabled" : "Disabled" %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Sales Person"><ItemTemplate><asp:Label ID="lblSalesPerson" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Media Coordinator"><ItemTemplate><asp:Label ID="lblMediaCoordinator" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Leads">
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkVendorLeads" runat="server" Text="Leads" />
                        <asp:HyperLink ID="lnkLeadForm" runat="server" Text="Lead Types" />
                        <asp:HyperLink ID="lnkActionList" runat="server" Text="Actions" CssClass="aDialog" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Products">
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkVendorProducts" runat="server" Text="Products" />
                        <asp:HyperLink ID="lnkBulkUpdate" runat="server" Text="Bulk Update" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Categories">
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkCategory" runat="server" Text="Categories" />
                        <asp:LinkButton ID="lbtnCategory" runat="server" Visible="false" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Reports">
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkAnalytics" runat="server" Text="Analytics" />
                        <asp:LinkButton ID="lbtnDownload" runat="server" CommandName="Download" CommandArgument='<%# Eval("Id") %>'>
                            <asp:Image ID="imgUploadDownload" runat="server" AlternateText="Excel" />
                        </asp:LinkButton>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Edit"><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:Pager ID="Pager1" runat="server" />
    </asp:Panel>
    <asp:Panel ID="pnlProduct" runat="server">
        <p>
            <a id="downloadTabLink" runat="server" href="#downloadTab">Download</a>
            <a id="uploadTabLink" runat="server" href="#uploadTab">Upload</a>
        </p>
        <div id="downloadTab" runat="server">
            <table>
                <tr id="DownloadExcelRow1" runat="server">
                    <td>Format</td>
                    <td>
                        <asp:RadioButton ID="rdbXlsx" runat="server" GroupName="ExcelFormat" Text="Excel 2007 (.xlsx)" />
                        <asp:RadioButton ID="rdbXls" runat="server" GroupName="ExcelFormat" Text="Excel 2003 (.xls)" />
                    </td>
                </tr>
            </table>
            <h3 id="ProductDownloadHeader" runat="server">Product report</h3>
            <table id="ProductDownload" runat="server">
                <tr id="DownloadExcelRow2" runat="server">
                    <td>
                        <asp:Button ID="btnDownloadExcelReportAllProducts" runat="server" Text="All Products" OnClick="btnDownloadExcelReportAllProducts_Click" />
                        <asp:Button ID="btnDownloadExcelReportAllLiveProducts" runat="server" Text="Live Products" OnClick="btnDownloadExcelReportAllLiveProducts_Click" />
                    </td>
                </tr>
            </table>
            <asp:Literal ID="ltlSuccessUpload" runat="server" />
            <h3 id="TemplateDownloadHeader" runat="server">Product template</h3>
            <table id="TemplateDownload" runat="server">
                <tr id="DownloadExcelRow3" runat="server">
                    <td>Products</td>
                    <td>
                        <asp:RadioButtonList ID="productStatusGroup" runat="server" RepeatDirection="Horizontal">
                            <asp:ListItem Value="1" Text="Enabled" Selected="True" />
                            <asp:ListItem Value="2" Text="Disabled" />
                            <asp:ListItem Value="3" Text="All" />
                        </asp:RadioButtonList>
                    </td>
                </tr>
                <tr id="DownloadExcelRow4" runat="server">
                    <td>Simplified</td>
                    <td><asp:CheckBox ID="downloadSimplified" runat="server" /></td>
                </tr>
                <tr id="DownloadExcelRow5" runat="server">
                    <td colspan="2"><asp:Button ID="btnDownloadExcel" runat="server" Text="Download Template" OnClick="btnDownloadExcel_Click" /></td>
                </tr>
            </table>
        </div>
        <div id="uploadTab" runat="server">
            <table>
                <tr>
                    <td id="UploadExcelRow" runat="server">
                        <asp:FileUpload ID="fuProductExcel" runat="server" />
                        <asp:Button ID="btnUploadExcel" runat="server" Text="Upload" OnClick="btnUploadExcel_Click" />
                    </td>
                </tr>
            </table>
        </div>
        <asp:Button ID="btnCancelProduct" runat="server" Text="Cancel" OnClick="btnCancelProduct_Click" />
    </asp:Panel>
</asp:Content>
