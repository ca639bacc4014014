<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.bulkProductUpload" MasterPageFile="~/MasterPage.master" Title="Review/Save Uploaded Products" AutoEventWireup="true" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Review/Save Uploaded Products</h1>
    <div id="divbatchIds" runat="server">
        <p><asp:Label ID="lblMainMsg" runat="server" /></p>
        <p>
            <asp:Label ID="Label4" runat="server" Text="Uploaded product templates of all users" AssociatedControlID="taskAllUsers" />
            <asp:CheckBox ID="taskAllUsers" runat="server" AutoPostBack="true" OnCheckedChanged="taskAllUsers_CheckedChanged" />
            <asp:LinkButton ID="productGridRefresh" runat="server" Text="Refresh" OnClick="productGridRefresh_Click" />
        </p>
        <asp:GridView ID="gvBatchIds" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvBatchIds_RowDataBound" OnRowCommand="gvBatchIds_RowCommand">
            <Columns>
                <asp:TemplateField HeaderText="Batch Id"><ItemTemplate><asp:Literal ID="ltlId" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="User"><ItemTemplate><asp:Literal ID="userId" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Uploaded"><ItemTemplate><asp:Literal ID="ltlDate" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="File">
                    <ItemTemplate>
                        <asp:Literal ID="ltlFileName" runat="server" />
                        <asp:LinkButton ID="lbtnExcelFile" runat="server" CommandName="ViewExcel" Text="Excel" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Status">
                    <ItemTemplate>
                        <asp:LinkButton ID="lbtnShowProductDetail" runat="server" CommandName="ViewProductDetails" Text="View Product Details" />
                        <asp:Label ID="lblError" runat="server" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:Pager ID="pgTaskList" runat="server" />
    </div>
    <div id="divProductDetails" runat="server" visible="false">
        <p><asp:LinkButton ID="lbtnBackToBatchList" runat="server" Text="Back to the batches" OnClick="lbtnBackToBatchList_Click" /></p>
        <div id="exceptionOccuredWrapper" runat="server" class="error"><span id="exceptionOccured" runat="server"></span></div>
        <div id="filterProductlist" runat="server" class="search">
            Status <asp:DropDownList ID="productRowStatusList" runat="server" />
            <asp:Button ID="filterButton" runat="server" Text="Filter" OnClick="filter_Click" />
            <asp:Button ID="showAllProductsButton" runat="server" Text="Show All" OnClick="showAll_Click" />
        </div>
        <h2>Products</h2>
        <asp:GridView ID="gvUploadProductView" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvUploadProductView_RowDataBound" EmptyDataText="No products.">
            <Columns>
                <asp:BoundField DataField="SourceRowId" HeaderText="Row" />
                <asp:BoundField DataField="ItemType" HeaderText="Item Type" />
                <asp:BoundField DataField="ProductId" HeaderText="Product Id" />
                <asp:BoundField DataField="ProductName" HeaderText="Product Name" />
                <asp:BoundField DataField="CatalogNumber" HeaderText="Catalog Number" />
                <asp:TemplateField HeaderText="Parent Product"><ItemTemplate><asp:Literal ID="ltlParentProductName" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Vendor Id"><ItemTemplate><asp:Literal ID="ltlVendorId" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Categories"><ItemTemplate><asp:Literal ID="ltlCategoryIds" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Compression Groups"><ItemTemplate><asp:Literal ID="ltlCompressionGroup" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Prices"><ItemTemplate><asp:Literal ID="ltlPrice" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Url"><ItemTemplate><asp:Literal ID="ltlUrlName" runat="server" /> <asp:Literal ID="ltlUrl" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
                <asp:TemplateField HeaderText="Specifications">
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkSpecification" runat="server" Text="View" CssClass="aDialog" />
                        <asp:Label ID="lblErrorSpecs" runat="server" Text="None" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Status">
                    <ItemTemplate>
                        <asp:Label ID="ltlItemStatus" runat="server" />
                        <asp:HyperLink ID="lnkException" runat="server" Text="Exception" CssClass="aDialog" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:Pager ID="pgProductList" runat="server" />
        <h2>Models</h2>
        <asp:GridView ID="gvUploadedModelsView" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvUploadModelView_RowDataBound" EmptyDataText="No models.">
            <Columns>
                <asp:BoundField DataField="SourceRowId" HeaderText="Row" />
                <asp:BoundField DataField="ModelName" HeaderText="Model Name" />
                <asp:BoundField DataField="CatalogNumber" HeaderText="Catalog Number" />
                <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkModelEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Specifications">
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkModelSpecification" runat="server" Text="View" CssClass="aDialog" />
                        <asp:Label ID="lblModelErrorSpecs" runat="server" Text="None" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:Pager ID="pgModelList" runat="server" />
        <asp:Panel ID="Panel1" runat="server">
            <asp:Label ID="Label1" runat="server" Text="Vendor" AssociatedControlID="ddlVendor" /> <asp:DropDownList ID="ddlVendor" runat="server" />
            <asp:Label ID="Label2" runat="server" Text="As" AssociatedControlID="ddlManuSeller" />
            <asp:DropDownList ID="ddlManuSeller" runat="server">
                <asp:ListItem Text="Manufacturer" Value="Manufacturer" />
                <asp:ListItem Text="Seller" Value="Seller" />
            </asp:DropDownList>
        </asp:Panel>
        <p>
            <asp:Button ID="btnSaveBatch" runat="server" Text="Save Batch" OnClick="btnSaveBatch_Click" />
            <asp:Button ID="btnDeleteBatch" runat="server" Text="Delete Batch" OnClick="btnDeleteBatch_Click" OnClientClick="return confirm('Delete this batch?');" />
            <asp:Label ID="lblErrorView" runat="server" CssClass="error" />
        </p>
    </div>
</asp:Content>
