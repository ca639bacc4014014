<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleTypeParameters" %>
<table id="tblArticleTypeParameters" runat="server" class="form">
    <tr>
        <td>Comments:</td>
        <td>
            <asp:CheckBox ID="chkArticleCommentsEnabled" runat="server" Text="Enabled" />
            <asp:CheckBox ID="chkRegistrationRequiredToComment" runat="server" Text="Registration required" />
            <asp:CheckBox ID="chkArticleCommentsAddInline" runat="server" Text="Add inline" />
            <asp:CheckBox ID="chkArticleCommentsInline" runat="server" Text="Show inline" />
        </td>
    </tr>
    <tr>
        <td>Rating:</td>
        <td>
            <asp:CheckBox ID="chkArticleRatingEnabled" runat="server" Text="Enabled" />
            <asp:CheckBox ID="chkRegistrationRequiredToRate" runat="server" Text="Registration required" />
        </td>
    </tr>
    <tr>
        <td>Display:</td>
        <td>
            <asp:CheckBox ID="chkArticleShortTitleEnabled" runat="server" Text="Short title required" />
            <asp:CheckBox ID="chkSynopsis" runat="server" Text="Synopsis required" />
            <asp:CheckBox ID="chkArticleToolsEnabled" runat="server" Text="Article tools" />
            <asp:CheckBox ID="chkDisplayDatePublished" runat="server" Text="Date published" />
            <asp:CheckBox ID="enableAutoPlayingVideoArticlesCheckBox" runat="server" Text="Auto-playing videos" />
            <asp:CheckBox ID="enableNoFollowInTextResource" runat="server" Text="No-follow links in text" />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtUrlPrefix" Text="URL prefix:" /></td>
        <td>
            <asp:TextBox ID="txtUrlPrefix" runat="server" />
            <asp:RegularExpressionValidator ID="revURLPrefix" runat="server" ControlToValidate="txtUrlPrefix" Display="Dynamic"
                ValidationExpression="^[A-Za-z0-9/_\-]*$" ErrorMessage="A URL prefix has letters, digits and / _ - only." />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="articleCaptionText" Text="Caption text:" /></td>
        <td><asp:TextBox ID="articleCaptionText" runat="server" /></td>
    </tr>
    <tr>
        <td>Clickthroughs:</td>
        <td>
            <asp:CheckBox ID="enabledClickThroughsCheckBox" runat="server" Text="Enabled" />
            <asp:DropDownList ID="clickthroughTypesDropDown" runat="server" />
        </td>
    </tr>
    <tr>
        <td>Custom properties:</td>
        <td><asp:CheckBoxList ID="chklCustomProperties" runat="server" RepeatLayout="Flow" /></td>
    </tr>
    <tr>
        <td>Author display:</td>
        <td>
            <asp:DropDownList ID="ddlAuthorDisplaySetting" runat="server" />
            <asp:Button ID="btnAddDisplaySettings" runat="server" Text="Add" OnClick="btnAddDisplaySettings_Click" CausesValidation="false" />
            <asp:ListBox ID="lstAuthorDisplaySetting" runat="server" Rows="5" />
            <asp:Button ID="btnMoveUp" runat="server" Text="Up" OnClick="btnMoveUp_Click" CausesValidation="false" />
            <asp:Button ID="btnMoveDown" runat="server" Text="Down" OnClick="btnMoveDown_Click" CausesValidation="false" />
            <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" CausesValidation="false" />
        </td>
    </tr>
    <tr>
        <td>Fixed products:</td>
        <td>
            <asp:TextBox ID="txtFixedProducts" runat="server" Columns="8" />
            <asp:Button ID="btnAddFixedProduct" runat="server" Text="Add" OnClick="btnAddFixedProduct_Click" CausesValidation="false" />
            <asp:ListBox ID="lstFixedProducts" runat="server" Rows="5" />
            <asp:Button ID="btnFixedProductUp" runat="server" Text="Up" OnClick="btnFixedProductUp_Click" CausesValidation="false" />
            <asp:Button ID="btnFixedProductDown" runat="server" Text="Down" OnClick="btnFixedProductDown_Click" CausesValidation="false" />
            <asp:Button ID="btnFixedProductRemove" runat="server" Text="Remove" OnClick="btnFixedProductRemove_Click" CausesValidation="false" />
        </td>
    </tr>
</table>
<asp:HiddenField ID="hdnArticleTypeId" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save parameters" OnClick="btnSave_Click" Visible="false" />
