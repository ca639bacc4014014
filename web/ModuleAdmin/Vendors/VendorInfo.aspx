<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorInfo" MasterPageFile="~/MasterPage.master" Title="Vendor" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" /></h1>
    <ul class="tabs">
        <li><asp:LinkButton ID="lbtnVendor" runat="server" Text="Vendor" CommandArgument="1" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnFixedUrl" runat="server" Text="Fixed URL" CommandArgument="2" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnParameter" runat="server" Text="Parameters" CommandArgument="3" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnSpecification" runat="server" Text="Specifications" CommandArgument="4" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnContactDetail" runat="server" Text="Contacts" CommandArgument="5" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnAssociation" runat="server" Text="Associations" CommandArgument="6" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnChildVendors" runat="server" Text="Child Vendors" CommandArgument="7" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnLocation" runat="server" Text="Locations" CommandArgument="8" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnProductSummary" runat="server" Text="Products" CommandArgument="9" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnReports" runat="server" Text="Reports" CommandArgument="10" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnArticles" runat="server" Text="Articles" CommandArgument="11" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnLeadSummary" runat="server" Text="Leads" CommandArgument="12" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnAssignAccounts" runat="server" Text="Accounts" CommandArgument="13" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnCurrencies" runat="server" Text="Currencies" CommandArgument="14" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnOfficeSetup" runat="server" Text="Office Setup" CommandArgument="15" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnSettingsTemplate" runat="server" Text="Settings Templates" CommandArgument="16" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnMetadata" runat="server" Text="Metadata" CommandArgument="17" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnVendorProfileManagement" runat="server" Text="Profile" CommandArgument="18" OnClick="lbtnTab_Click" /></li>
        <li><asp:LinkButton ID="lbtnVendorRuleFile" runat="server" Text="Rule File" CommandArgument="19" OnClick="lbtnTab_Click" /></li>
    </ul>
    <asp:PlaceHolder ID="phVendor" runat="server" />
    <p>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="btnClose_Click" CausesValidation="false" />
    </p>
</asp:Content>
