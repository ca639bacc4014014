<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.SearchSimulator" MasterPageFile="~/MasterPage.master" Title="Search Simulator" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Search Simulator</h1>
    <asp:Label ID="lblMessage" runat="server" />
    <ul id="searchTabs" runat="server" class="tabs">
        <li><a id="searchTabLink" runat="server" href="#searchTab">Search</a></li>
        <li><a id="statsTabLink" runat="server" href="#statsTab">Statistics</a></li>
        <li><a id="productsTabLink" runat="server" href="#productsTab">Products</a></li>
        <li><a id="featuredProductsTabLink" runat="server" href="#featuredProductsTab">Featured Products</a></li>
        <li><a id="productsQueryTabLink" runat="server" href="#productsQueryTab">Products Query</a></li>
        <li><a id="featuredProductsQueryTabLink" runat="server" href="#featuredProductsQueryTab">Featured Products Query</a></li>
    </ul>
    <div id="searchTab" runat="server">
        <p>Category id: <asp:TextBox ID="txtCategoryId" runat="server" Columns="8" />
            <asp:RequiredFieldValidator ID="rfvTxtCategoryIdForLoad" runat="server" ControlToValidate="txtCategoryId" ValidationGroup="load" ErrorMessage="Required" Display="Dynamic" />
            <asp:RequiredFieldValidator ID="rfvTxtCategoryIdForSearch" runat="server" ControlToValidate="txtCategoryId" ValidationGroup="search" ErrorMessage="Required" Display="Dynamic" />
            <asp:Button ID="btnCategoryParameters" runat="server" Text="Load Category Parameters" ValidationGroup="load" OnClick="btnCategoryParameters_Click" />
        </p>
        <p>Completeness multiplier: <asp:TextBox ID="txtCompletenessMultiplier" runat="server" Columns="6" />
            <asp:RequiredFieldValidator ID="rfvTxtCompletenessMultiplier" runat="server" ControlToValidate="txtCompletenessMultiplier" ValidationGroup="search" ErrorMessage="Required" Display="Dynamic" />
            <asp:RangeValidator ID="rvCompletenessMultiplier" runat="server" ControlToValidate="txtCompletenessMultiplier" ValidationGroup="search" Type="Double" MinimumValue="0" MaximumValue="100" ErrorMessage="Out of range" Display="Dynamic" />
        </p>
        <p>Business value multiplier: <asp:TextBox ID="txtBusinessValueMultiplier" runat="server" Columns="6" />
            <asp:RequiredFieldValidator ID="rfvBusinessValueMultiplier" runat="server" ControlToValidate="txtBusinessValueMultiplier" ValidationGroup="search" ErrorMessage="Required" Display="Dynamic" />
            <asp:RangeValidator ID="rnvBusinessValueMultiplier" runat="server" ControlToValidate="txtBusinessValueMultiplier" ValidationGroup="search" Type="Double" MinimumValue="0" MaximumValue="100" ErrorMessage="Out of range" Display="Dynamic" />
        </p>
        <p>Featured threshold (%): <asp:TextBox ID="txtFeaturedThreshold" runat="server" Columns="6" />
            <asp:RequiredFieldValidator ID="rfvFeaturedThreshold" runat="server" ControlToValidate="txtFeaturedThreshold" ValidationGroup="search" ErrorMessage="Required" Display="Dynamic" />
            <asp:RangeValidator ID="rnvFeaturedThreshold" runat="server" ControlToValidate="txtFeaturedThreshold" ValidationGroup="search" Type="Double" MinimumValue="0" MaximumValue="100" ErrorMessage="Out of range" Display="Dynamic" />
        </p>
        <p>Search text: <asp:TextBox ID="txtSearchText" runat="server" /></p>
        <p>Search aspect: <asp:DropDownList ID="ddlSearchAspect" runat="server" /></p>
        <p>Country: <asp:DropDownList ID="ddlCountry" runat="server" /></p>
        <p>Search option id: <asp:TextBox ID="txtSearchOptionId" runat="server" Columns="8" />
            <asp:Button ID="btnAddOption" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddOption_Click" />
            <asp:Button ID="btnRemoveOption" runat="server" Text="Remove" CausesValidation="false" OnClick="btnRemoveOption_Click" /><br />
            <asp:ListBox ID="lbOptions" runat="server" Rows="4" /></p>
        <p><asp:CheckBox ID="enableVendorCompressionCheckBox" runat="server" Text="Enable vendor compression" AutoPostBack="true" OnCheckedChanged="enableVendorCompressionCheckBox_CheckedChanged" /></p>
        <div id="vendorCompressionParameters" runat="server">
        <p>Number of vendor pages: <asp:TextBox ID="numberOfVendorPages" runat="server" Columns="6" />
            <asp:RequiredFieldValidator ID="numberOfVendorPagesRequiredFieldValidator" runat="server" ControlToValidate="numberOfVendorPages" ValidationGroup="search" ErrorMessage="Required" Display="Dynamic" />
            <asp:RangeValidator ID="numberOfVendorPagesRangeValidator" runat="server" ControlToValidate="numberOfVendorPages" ValidationGroup="search" Type="Double" MinimumValue="1" MaximumValue="1000" ErrorMessage="Out of range" Display="Dynamic" />
        </p>
        <p>Vendors per page: <asp:TextBox ID="vendorsPerPageTextBox" runat="server" Columns="6" />
            <asp:RequiredFieldValidator ID="vendorsPerPageTextBoxRequiredFieldValidator" runat="server" ControlToValidate="vendorsPerPageTextBox" ValidationGroup="search" ErrorMessage="Required" Display="Dynamic" />
            <asp:RangeValidator ID="vendorsPerPageTextBoxRangeValidator" runat="server" ControlToValidate="vendorsPerPageTextBox" ValidationGroup="search" Type="Double" MinimumValue="1" MaximumValue="1000" ErrorMessage="Out of range" Display="Dynamic" />
        </p>
        <p>Products per vendor: <asp:TextBox ID="productsPerVendorTextBox" runat="server" Columns="6" />
            <asp:RequiredFieldValidator ID="productsPerVendorTextBoxRequiredFieldValidator" runat="server" ControlToValidate="productsPerVendorTextBox" ValidationGroup="search" ErrorMessage="Required" Display="Dynamic" />
            <asp:RangeValidator ID="productsPerVendorTextBoxRangeValidator" runat="server" ControlToValidate="productsPerVendorTextBox" ValidationGroup="search" Type="Double" MinimumValue="1" MaximumValue="1000" ErrorMessage="Out of range" Display="Dynamic" />
        </p>
        </div>
        <div id="nonVendorCompressionParameters" runat="server">
        <p>Number of pages: <asp:TextBox ID="txtNumberOfPages" runat="server" Columns="6" />
            <asp:RequiredFieldValidator ID="rfvTxtNumberOfPages" runat="server" ControlToValidate="txtNumberOfPages" ValidationGroup="search" ErrorMessage="Required" Display="Dynamic" />
            <asp:CompareValidator ID="cmpvNumberOfPages" runat="server" ControlToValidate="txtNumberOfPages" ValidationGroup="search" Operator="GreaterThan" Type="Integer" ValueToCompare="0" ErrorMessage="A number above 0" Display="Dynamic" />
        </p>
        <p>Results per page: <asp:TextBox ID="txtResultsPerPage" runat="server" Columns="6" />
            <asp:RequiredFieldValidator ID="rfvTxtResultsPerPage" runat="server" ControlToValidate="txtResultsPerPage" ValidationGroup="search" ErrorMessage="Required" Display="Dynamic" />
            <asp:CompareValidator ID="cmvTxtResultsPerPage" runat="server" ControlToValidate="txtResultsPerPage" ValidationGroup="search" Operator="GreaterThan" Type="Integer" ValueToCompare="0" ErrorMessage="A number above 0" Display="Dynamic" />
        </p>
        </div>
        <p>Vendor id: <asp:TextBox ID="txtVendorId" runat="server" Columns="8" />
            <asp:Button ID="btnAddVendor" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddVendor_Click" />
            <asp:Button ID="btnRemoveVendor" runat="server" Text="Remove" CausesValidation="false" OnClick="btnRemoveVendor_Click" /><br />
            <asp:ListBox ID="lbVendors" runat="server" Rows="4" /></p>
        <p>
            <asp:Button ID="btnCategorySearch" runat="server" Text="Search" ValidationGroup="search" OnClick="btnCategorySearch_Click" />
            <asp:Button ID="downloadButton" runat="server" Text="Download" ValidationGroup="search" OnClick="downloadButton_Click" />
            <asp:Button ID="btnResetDetails" runat="server" Text="Reset" CausesValidation="false" OnClick="btnResetDetails_Click" />
        </p>
    </div>
    <div id="statsTab" runat="server">
        <h2>Statistics (ms)</h2>
        <table class="grid">
            <tr><th></th><th>Search</th><th>Retrieval</th><th>Decoding</th></tr>
            <tr><td>All products</td><td><asp:Label ID="lblAllElastic" runat="server" /></td><td><asp:Label ID="lblAllRetrieval" runat="server" /></td><td><asp:Label ID="lblAllDecode" runat="server" /></td></tr>
            <tr><td>Featured products</td><td><asp:Label ID="lblFeaturedElastic" runat="server" /></td><td><asp:Label ID="lblFeaturedRetrieval" runat="server" /></td><td><asp:Label ID="lblFeaturedDecode" runat="server" /></td></tr>
            <tr><td>Total</td><td colspan="3"><asp:Label ID="lblStatsTotal" runat="server" /></td></tr>
        </table>
    </div>
    <div id="productsTab" runat="server">
        <h2>Products</h2>
        <p>ES score: <asp:Label ID="lblAllESScoreCalculation" runat="server" /></p>
        <asp:GridView ID="gvAllResultsList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvAllResultsList_RowDataBound">
            <Columns>
            <asp:TemplateField HeaderText="Page"><ItemTemplate><asp:Label ID="ltlAllPage" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Index"><ItemTemplate><asp:Label ID="ltlAllIndex" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="ltlAllId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="ltlAllName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Catalog"><ItemTemplate><asp:Label ID="ltlAllCatalog" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Completeness"><ItemTemplate><asp:Label ID="ltlAllCompleteness" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Business Value"><ItemTemplate><asp:Label ID="ltlAllBusinessValue" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Rank"><ItemTemplate><asp:Label ID="ltlAllRank" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Rank Weight"><ItemTemplate><asp:Label ID="ltlAllRankWeight" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Search Rank"><ItemTemplate><asp:Label ID="ltlAllSearchRank" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Vendors"><ItemTemplate><asp:Label ID="ltlAllVendors" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Natural Score"><ItemTemplate><asp:Label ID="ltlAllNaturalScore" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="ES Score"><ItemTemplate><asp:Label ID="ltlAllScore" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </div>
    <div id="featuredProductsTab" runat="server">
        <h2>Featured Products</h2>
        <p>ES score: <asp:Label ID="lblFeaturedESScoreCalculation" runat="server" /></p>
        <p>Highest non-featured score: <asp:Label ID="lblFeaturedNonFeaturedScore" runat="server" /></p>
        <p>Percentage: <asp:Label ID="lblFeaturedPercentageRelevancyCalculation" runat="server" /></p>
        <asp:GridView ID="gvFeaturedResultsList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvFeaturedResultsList_RowDataBound">
            <Columns>
            <asp:TemplateField HeaderText="Page"><ItemTemplate><asp:Label ID="ltlFeaturedPage" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Index"><ItemTemplate><asp:Label ID="ltlFeaturedIndex" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="ltlFeaturedId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="ltlFeaturedName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Catalog"><ItemTemplate><asp:Label ID="ltlFeaturedCatalog" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Completeness"><ItemTemplate><asp:Label ID="ltlFeaturedCompleteness" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Business Value"><ItemTemplate><asp:Label ID="ltlFeaturedBusinessValue" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Rank Weight"><ItemTemplate><asp:Label ID="ltlFeaturedRankWeight" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Search Rank"><ItemTemplate><asp:Label ID="ltlFeaturedSearchRank" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Vendors"><ItemTemplate><asp:Label ID="ltlFeaturedVendors" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Natural Score"><ItemTemplate><asp:Label ID="ltlFeaturedNaturalScore" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="ES Score"><ItemTemplate><asp:Label ID="ltlFeaturedScore" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Percentage"><ItemTemplate><asp:Label ID="ltlFeaturedPercentage" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </div>
    <div id="productsQueryTab" runat="server">
        <h2>Products Query</h2>
        <asp:TextBox ID="txtAllProductsQuery" runat="server" TextMode="MultiLine" Rows="12" Columns="100" ReadOnly="true" />
    </div>
    <div id="featuredProductsQueryTab" runat="server">
        <h2>Featured Products Query</h2>
        <asp:TextBox ID="txtFeaturedProductsQuery" runat="server" TextMode="MultiLine" Rows="12" Columns="100" ReadOnly="true" />
    </div>
</asp:Content>
