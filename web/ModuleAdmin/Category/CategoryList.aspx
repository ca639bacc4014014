<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.CategoryList" MasterPageFile="~/MasterPage.master" Title="Category List" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <input type="hidden" id="hdnParentName" runat="server" />
    <input type="hidden" id="hdnDisableSubcategoryId" runat="server" />
    <input type="hidden" id="hdnCategoryBranchId" runat="server" />
    <input type="hidden" id="hdnExcelCategoryId" runat="server" />
    <div id="divCategorySearch" runat="server" class="search">
        Name: <asp:TextBox ID="txtCategoryName" runat="server" />
        Id: <asp:TextBox ID="txtCategoryId" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
        <asp:Button ID="btnCancelSearch" runat="server" Text="Cancel Search" OnClick="btnCancelSearch_Click" />
    </div>
    <asp:Panel ID="pnlcategoryList" runat="server">
        <p>
            <asp:Button ID="btnAddCategory" runat="server" Text="Add Category" OnClick="btnAddCategory_Click" />
            <asp:Button ID="btnAssociate" runat="server" Text="Associate Subcategories" OnClick="btnAssociate_Click" />
            <asp:Button ID="btnAssociateOrphaned" runat="server" Text="Associate Orphan Categories" OnClick="btnAssociateOrphaned_Click" />
            <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
            <asp:LinkButton ID="lbtnDeleteLink" runat="server" Visible="false" />
        </p>
        <asp:GridView ID="gvCategoryList" runat="server" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid"
            OnRowDataBound="gvCategoryList_RowDataBound" OnRowCommand="gvCategoryList_RowCommand" OnSorting="gvCategoryList_Sorting">
            <Columns>
                <asp:TemplateField HeaderText="Enabled">
                    <ItemTemplate>
                        <asp:LinkButton ID="lbtnEnabled" runat="server" CommandName="ToggleEnabled" CommandArgument='<%# Eval("Id") %>'>
                            <asp:Image ID="imgEnabledState" runat="server" AlternateText='<%# (bool)Eval("Enabled") ? "Enabled" : "Disabled" %>' />
                        </asp:LinkButton>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Sort Order">
                    <ItemTemplate>
                        <asp:Label ID="lblSortOrder" runat="server" />
                        <asp:HyperLink ID="lnkEditSortOrder" runat="server" Text="Edit" CssClass="aDialog" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Id" SortExpression="id">
                    <ItemTemplate><asp:Literal ID="ltlCategoryId" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Name" SortExpression="name">
                    <ItemTemplate><asp:Literal ID="ltlCategoryName" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Link" Visible="false">
                    <ItemTemplate>
                        <asp:LinkButton ID="lbtnLinkEnabled" runat="server" CommandName="ToggleLinkEnabled" CommandArgument='<%# Eval("Id") %>'>
                            <asp:Image ID="imgLinkEnabledState" runat="server" AlternateText="Link" />
                        </asp:LinkButton>
                        <asp:HyperLink ID="lnkLinkState" runat="server" Text="Linked" Visible="false" CssClass="aDialog" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Created" SortExpression="created">
                    <ItemTemplate><asp:Label ID="lblCreatedDate" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Modified" SortExpression="modified">
                    <ItemTemplate><asp:Label ID="lblModifiedDate" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Actions">
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" />
                        <asp:HyperLink ID="lnkProducts" runat="server" Text="Products" />
                        <asp:HyperLink ID="lnkAssociateVendor" runat="server" Text="Vendors" CssClass="aDialog" />
                        <asp:HyperLink ID="lnkLeadForm" runat="server" Text="Lead Form" />
                        <asp:HyperLink ID="lnkActionList" runat="server" Text="Actions" CssClass="aDialog" />
                        <asp:LinkButton ID="lbtnDownload" runat="server" CommandName="Download" CommandArgument='<%# Eval("Id") %>'>
                            <asp:Image ID="imgUploadDownload" runat="server" AlternateText="Excel" />
                        </asp:LinkButton>
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:Pager ID="PagerCategoryList" runat="server" />
        <asp:Label ID="lblMessage" runat="server" />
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
