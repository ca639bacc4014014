<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddEditProduct" MasterPageFile="~/MasterPage.master" Title="Add/Edit Product" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Product" /></h1>
    <ul class="tabs">
        <li><asp:LinkButton ID="lbtnProductDetails" runat="server" Text="Details" CommandArgument="1" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnProductParameters" runat="server" Text="Parameters" CommandArgument="2" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnCategoryDetails" runat="server" Text="Categories" CommandArgument="3" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnVendorDetails" runat="server" Text="Vendors" CommandArgument="4" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnProductSpecification" runat="server" Text="Specifications" CommandArgument="5" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnCategorySpecification" runat="server" Text="Category Specifications" CommandArgument="6" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnModelDetail" runat="server" Text="Models" CommandArgument="7" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnRelatedProductDetail" runat="server" Text="Related Products" CommandArgument="8" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnContentAssociation" runat="server" Text="Associations" CommandArgument="9" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnLocations" runat="server" Text="Locations" CommandArgument="10" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnActionDetail" runat="server" Text="Actions" CommandArgument="11" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnUrls" runat="server" Text="URLs" CommandArgument="12" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnClickthroughDetail" runat="server" Text="Clickthroughs" CommandArgument="13" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnSearchOptions" runat="server" Text="Search Options" CommandArgument="14" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnProductDisplayStatus" runat="server" Text="Display Status" CommandArgument="15" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnMetadata" runat="server" Text="Metadata" CommandArgument="16" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="leadActionLocationsLink" runat="server" Text="Lead Action Locations" CommandArgument="17" OnClick="lbtnTab_Click" /></li>
    </ul>
    <asp:PlaceHolder ID="cphProductControl" runat="server" />
    <input type="hidden" id="hdnDisableInvalidCategory" runat="server" />
    <p>
        <asp:Button ID="btnSaveProduct" runat="server" Text="Save" OnClick="btnSaveProduct_Click" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="btnClose_Click" CausesValidation="false" />
    </p>
    <%-- The categories tab's category id is chosen with the content picker (CategoryDetail starts it). --%>
    <script src="<%= ResolveUrl("~/Js/JQuery/jquery.contentPicker.js") %>" type="text/javascript"></script>
</asp:Content>
