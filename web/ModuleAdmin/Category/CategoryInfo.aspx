<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.CategoryInfo" MasterPageFile="~/MasterPage.master" Title="Add/Edit Category" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <ul id="ulMenu" runat="server" class="tabs">
        <li><asp:LinkButton ID="lbtnCategory" runat="server" Text="Category" CommandArgument="1" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnFixedUrl" runat="server" Text="Fixed URL" CommandArgument="2" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnMetadata" runat="server" Text="Metadata" CommandArgument="3" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnSpecification" runat="server" Text="Specifications" CommandArgument="4" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnParameter" runat="server" Text="Parameters" CommandArgument="5" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnAssociation" runat="server" Text="Associations" CommandArgument="6" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnSearchGroup" runat="server" Text="Search Groups" CommandArgument="7" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnSearchAspect" runat="server" Text="Search Aspects" CommandArgument="8" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnGuidedBrowse" runat="server" Text="Guided Browse" CommandArgument="9" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnCategoryRelationship" runat="server" Text="Relationships" CommandArgument="10" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnUrl" runat="server" Text="URL" CommandArgument="11" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnFixedGuidedBrowse" runat="server" Text="Fixed Guided Browse" CommandArgument="12" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnProductCompletenessFactor" runat="server" Text="Product Completeness" CommandArgument="13" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="searchOptionsButton" runat="server" Text="Search Options" CommandArgument="14" OnClick="lbtnTab_Click" Visible="false" /></li>
    </ul>
    <asp:PlaceHolder ID="phCategory" runat="server" />
    <p>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="btnClose_Click" CausesValidation="false" />
    </p>
</asp:Content>
