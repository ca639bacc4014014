<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.CategoryControl" %>
<table class="form">
    <tr>
        <td><asp:Literal ID="ltlCategoryIdText" runat="server" Text="Category Id" /></td>
        <td><asp:Literal ID="ltlCategoryId" runat="server" /></td>
    </tr>
    <tr>
        <td>Name</td>
        <td>
            <asp:TextBox ID="txtCategoryName" runat="server" MaxLength="255" />
            <asp:RequiredFieldValidator ID="rfvTxtCategoryName" runat="server" ControlToValidate="txtCategoryName" ErrorMessage="Please enter the category name." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Type</td>
        <td><asp:DropDownList ID="ddlType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlType_SelectedIndexChanged" /></td>
    </tr>
    <tr>
        <td>Matrix Type</td>
        <td><asp:DropDownList ID="ddlMatrixType" runat="server" /></td>
    </tr>
    <tr>
        <td>Short Name</td>
        <td><asp:TextBox ID="txtShortName" runat="server" /></td>
    </tr>
    <tr>
        <td>Description</td>
        <td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="4" /></td>
    </tr>
    <tr>
        <td>Enabled</td>
        <td><asp:CheckBox ID="chkEnabled" runat="server" /></td>
    </tr>
    <tr>
        <td><asp:Literal ID="ltlImage" runat="server" Text="Image" /></td>
        <td>
            <asp:CheckBox ID="chkHasImage" runat="server" Text="Has image" />
            <asp:Image ID="imgCategory" runat="server" AlternateText="" />
            <asp:FileUpload ID="fuImage" runat="server" />
            <asp:CheckBox ID="chkResizeImage" runat="server" Text="Resize" />
            <asp:HiddenField ID="hdnHasImage" runat="server" />
            <asp:HiddenField ID="hdnHasTemporaryImage" runat="server" />
            <asp:HiddenField ID="hdnTemporaryFileName" runat="server" />
        </td>
    </tr>
    <tr id="trIsSearchCategory" runat="server" visible="false">
        <td>Search Category</td>
        <td>
            <asp:CheckBox ID="chkIsSearchCategory" runat="server" />
            <asp:HyperLink ID="lnkCloneCategory" runat="server" Text="Clone a category" Visible="false" CssClass="aDialog" />
        </td>
    </tr>
    <tr id="isGenerated" runat="server" visible="false">
        <td>Generated</td>
        <td><asp:CheckBox ID="isGeneratedCheckBox" runat="server" Enabled="false" /></td>
    </tr>
    <tr>
        <td>Display Product Count</td>
        <td><asp:RadioButtonList ID="rblDisplayProductCount" runat="server" RepeatDirection="Horizontal" /></td>
    </tr>
    <tr id="trDisplayName" runat="server" visible="false">
        <td>Display Name</td>
        <td><asp:TextBox ID="txtDisplayName" runat="server" /></td>
    </tr>
    <tr id="trDisplayInDigestView" runat="server" visible="false">
        <td>Display in Digest View</td>
        <td><asp:RadioButtonList ID="rblIsDisplayed" runat="server" RepeatDirection="Horizontal" /></td>
    </tr>
    <tr id="trHidden" runat="server">
        <td>Hidden</td>
        <td><asp:CheckBox ID="chkHidden" runat="server" /></td>
    </tr>
    <tr id="trCategoryOrderIndex" runat="server">
        <td>Sort Order</td>
        <td>
            <asp:TextBox ID="SortOrder" runat="server" />
            <asp:RegularExpressionValidator ID="RegExValidatorSortingindex" runat="server" ControlToValidate="SortOrder" ValidationExpression="^\d+$" ErrorMessage="Sort order must be a number." Display="Dynamic" />
        </td>
    </tr>
</table>
