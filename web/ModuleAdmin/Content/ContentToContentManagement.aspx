<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Content.ContentToContentManagement" MasterPageFile="~/MasterPage.master" Title="Content to Content" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Add/Edit Content to Content Association</h1>
    <table class="form">
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="ddlContentType" Text="Content type" /></td>
            <td><asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContentType_SelectedIndexChanged" /></td>
        </tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="txtContentId" Text="Content id" /></td>
            <td>
                <asp:TextBox ID="txtContentId" runat="server" Width="80" />
                <asp:RequiredFieldValidator ID="rfvContentId" runat="server" ControlToValidate="txtContentId" Display="Dynamic" ErrorMessage="Enter the content id." />
                <asp:CompareValidator ID="cvContentId" runat="server" ControlToValidate="txtContentId" Operator="DataTypeCheck" Type="Integer" Display="Dynamic"
                    ErrorMessage="The content id is a number." />
            </td>
        </tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="ddlAssociatedContentType" Text="Associated content type" /></td>
            <td><asp:DropDownList ID="ddlAssociatedContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAssociatedContentType_SelectedIndexChanged" /></td>
        </tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="txtAssociatedContentId" Text="Associated content id" /></td>
            <td>
                <asp:TextBox ID="txtAssociatedContentId" runat="server" Width="80" />
                <asp:HiddenField ID="hdnAssociatedSiteId" runat="server" />
                <asp:RequiredFieldValidator ID="rfvAssociatedContentId" runat="server" ControlToValidate="txtAssociatedContentId" Display="Dynamic"
                    ErrorMessage="Enter the associated content id." />
                <asp:CompareValidator ID="cvAssociatedContentId" runat="server" ControlToValidate="txtAssociatedContentId" Operator="DataTypeCheck" Type="Integer"
                    Display="Dynamic" ErrorMessage="The associated content id is a number." />
            </td>
        </tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="sortOrderInput" Text="Sort order" /></td>
            <td>
                <asp:TextBox ID="sortOrderInput" runat="server" Width="80" Text="0" />
                <asp:RequiredFieldValidator ID="sortOrderRequired" runat="server" ControlToValidate="sortOrderInput" Display="Dynamic" ErrorMessage="Enter the sort order." />
                <asp:CompareValidator ID="sortOrderNumberValidation" runat="server" ControlToValidate="sortOrderInput" Operator="DataTypeCheck" Type="Integer"
                    Display="Dynamic" ErrorMessage="The sort order is a number." />
            </td>
        </tr>
        <tr>
            <td></td>
            <td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td>
        </tr>
        <tr id="trFeaturedSettings" runat="server">
            <td><asp:Literal ID="ltrFeaturedSettings" runat="server" Text="Featured on" /></td>
            <td>
                <asp:CheckBoxList ID="chklFeaturedSettings" runat="server" RepeatDirection="Horizontal">
                    <asp:ListItem Text="Home" Value="Home" />
                    <asp:ListItem Text="Category" Value="Category" />
                    <asp:ListItem Text="Details" Value="Details" />
                </asp:CheckBoxList>
            </td>
        </tr>
        <tr id="trAssociateVendor" runat="server">
            <td></td>
            <td><asp:CheckBox ID="chkAssociateVendors" runat="server" Text="Associate the product's vendors" /></td>
        </tr>
        <tr id="trAssociateProductCategories" runat="server">
            <td></td>
            <td><asp:CheckBox ID="chkProductCategories" runat="server" Text="Associate the product's categories" /></td>
        </tr>
    </table>
    <p>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnSaveAndAddSettings" runat="server" Text="Save and add settings" OnClick="btnSaveAndAddSettings_Click" />
        <asp:HyperLink ID="lnkReturnToList" runat="server" Text="Return to list" />
    </p>
</asp:Content>
