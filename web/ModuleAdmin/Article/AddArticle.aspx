<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.AddArticle" MasterPageFile="~/MasterPage.master" ValidateRequest="false" %>
<%@ Register Src="~/ModuleAdmin/Article/ArticleCustomPropertyEditor.ascx" TagPrefix="uc" TagName="ArticleCustomPropertyEditor" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Add New Article" /></h1>
    <div id="divMessage" runat="server" />
    <div id="divArticle" runat="server">
        <table class="form">
            <tr>
                <td><asp:Label runat="server" AssociatedControlID="ddlArticleType" Text="Article type:" /></td>
                <td>
                    <asp:DropDownList ID="ddlArticleType" runat="server" AutoPostBack="true" DataTextField="ArticleTypeName" DataValueField="Id"
                        OnSelectedIndexChanged="ddlArticleType_SelectedIndexChanged" />
                    <asp:HiddenField ID="hdnSortTitleRequired" runat="server" />
                </td>
            </tr>
            <tr id="trArticleTemplate" runat="server">
                <td><asp:Label runat="server" AssociatedControlID="ddlArticleTemplates" Text="Template:" /></td>
                <td><asp:DropDownList ID="ddlArticleTemplates" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label runat="server" AssociatedControlID="txtTitle" Text="Title:" /></td>
                <td>
                    <asp:TextBox ID="txtTitle" runat="server" Columns="60" />
                    <asp:HiddenField ID="hdnIsArticleTemplate" runat="server" />
                    <asp:HiddenField ID="hdnArticleId" runat="server" />
                </td>
            </tr>
        </table>
        <div id="divArticleData" runat="server">
            <table class="form">
                <tr>
                    <td><asp:Label runat="server" AssociatedControlID="subTitleText" Text="Sub title:" /></td>
                    <td><asp:TextBox ID="subTitleText" runat="server" Columns="60" /></td>
                </tr>
                <tr>
                    <td><asp:Label runat="server" AssociatedControlID="txtShortTitle" Text="Short title:" /></td>
                    <td><asp:TextBox ID="txtShortTitle" runat="server" Columns="40" /></td>
                </tr>
                <tr>
                    <td><asp:CheckBox ID="chkExternalArticle" runat="server" Text="External article" AutoPostBack="true" OnCheckedChanged="chkExternalArticle_CheckedChanged" /></td>
                    <td>
                        <asp:TextBox ID="txtExternalUrl" runat="server" Columns="60" Enabled="false" />
                        <asp:RegularExpressionValidator ID="revUrl" runat="server" ControlToValidate="txtExternalUrl" Display="Dynamic"
                            ValidationExpression="^(https?://)?[^\s]+$" ErrorMessage="Enter a valid URL." />
                        <asp:CheckBox ID="chkNewWindow" runat="server" Text="Open in a new window" Enabled="false" />
                    </td>
                </tr>
                <tr>
                    <td><asp:Label runat="server" AssociatedControlID="txtDatePublished" Text="Date published:" /></td>
                    <td><asp:TextBox ID="txtDatePublished" runat="server" Columns="12" CssClass="date_picker" /> (MM/dd/yyyy)</td>
                </tr>
                <tr>
                    <td><asp:Label runat="server" AssociatedControlID="txtStartDate" Text="Start date:" /></td>
                    <td>
                        <asp:TextBox ID="txtStartDate" runat="server" Columns="16" />
                        <asp:Label runat="server" AssociatedControlID="txtEndDate" Text="End date:" />
                        <asp:TextBox ID="txtEndDate" runat="server" Columns="12" />
                        <asp:Label ID="disableDateLabel" runat="server" Text="Unpublished:" Visible="false" />
                        <asp:TextBox ID="disableDate" runat="server" Columns="12" ReadOnly="true" Visible="false" />
                    </td>
                </tr>
                <tr>
                    <td>Authors:</td>
                    <td>
                        <asp:DropDownList ID="ddlAuthors" runat="server" DataTextField="FullName" DataValueField="Id" />
                        <asp:Button ID="btnAssociateAuthor" runat="server" Text="Add author" OnClick="btnAssociateAuthor_Click" CausesValidation="false" />
                        <asp:HyperLink ID="addNewAuthor" runat="server" Text="New author" CssClass="aDialog" />
                        <asp:GridView ID="gvAssociatedAuthors" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvAssociatedAuthors_RowDataBound">
                            <Columns>
                                <asp:TemplateField>
                                    <ItemTemplate><asp:LinkButton ID="lnkRemove" runat="server" Text="Remove" OnClick="lnkRemove_Click" CausesValidation="false" /></ItemTemplate>
                                </asp:TemplateField>
                                <asp:BoundField DataField="Id" HeaderText="Id" />
                                <asp:BoundField DataField="FullName" HeaderText="Name" />
                                <asp:TemplateField HeaderText="Verified">
                                    <ItemTemplate>
                                        <asp:CheckBox ID="chkVerified" runat="server" Enabled="false" />
                                        <asp:Label ID="lblArticleAuthorId" runat="server" Visible="false" />
                                    </ItemTemplate>
                                </asp:TemplateField>
                            </Columns>
                        </asp:GridView>
                    </td>
                </tr>
                <tr id="fixedUrlRow" runat="server">
                    <td><asp:Label runat="server" AssociatedControlID="txtFixedUrl" Text="Fixed URL:" /></td>
                    <td>
                        <asp:TextBox ID="txtFixedUrl" runat="server" Columns="60" />
                        <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtFixedUrl" Display="Dynamic" ErrorMessage="Enter the fixed URL." />
                        <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtFixedUrl" Display="Dynamic"
                            ValidationExpression="^[A-Za-z0-9/_.\-]+$" ErrorMessage="A fixed URL has letters, digits and / _ . - only." />
                        <asp:CheckBox ID="enableUrlRedirect" runat="server" Text="Redirect to:" />
                        <asp:TextBox ID="redirectUrl" runat="server" Columns="40" />
                        <asp:HiddenField ID="enableUrlRedirectHidden" runat="server" />
                        <asp:HiddenField ID="redirectUrlHidden" runat="server" />
                    </td>
                </tr>
                <tr id="passwordRow" runat="server">
                    <td><asp:Label runat="server" AssociatedControlID="txtFixedUrlPassword" Text="Password:" /></td>
                    <td>
                        <asp:TextBox ID="txtFixedUrlPassword" runat="server" />
                        <asp:HiddenField ID="fixedUrlPasswordHidden" runat="server" />
                    </td>
                </tr>
            </table>
            <ul>
                <li id="liPreviewUrl" runat="server">Preview: <asp:HyperLink ID="lnkPreviewUrl" runat="server" Target="_blank" /></li>
            </ul>
            <table class="form">
                <tr>
                    <td><asp:Label runat="server" AssociatedControlID="txtSummary" Text="Synopsis:" /></td>
                    <td>
                        <asp:TextBox ID="txtSummary" runat="server" TextMode="MultiLine" Rows="4" Columns="60" />
                        <asp:HiddenField ID="hdnSynopsisRequired" runat="server" />
                    </td>
                </tr>
                <tr>
                    <td><asp:Label runat="server" AssociatedControlID="txtThumbnailImageCode" Text="Thumbnail image name:" /></td>
                    <td>
                        <asp:TextBox ID="txtThumbnailImageCode" runat="server" />
                        <asp:FileUpload ID="fuThumbnailImage" runat="server" />
                        <asp:Image ID="imgArticle" runat="server" AlternateText="" />
                        <asp:HyperLink ID="imageManager" runat="server" Text="Image manager" />
                    </td>
                </tr>
                <tr>
                    <td>Featured:</td>
                    <td>
                        <asp:CheckBoxList ID="chklFeaturedSettings" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                            <asp:ListItem Text="Level 1" />
                            <asp:ListItem Text="Level 2" />
                            <asp:ListItem Text="Level 3" />
                        </asp:CheckBoxList>
                    </td>
                </tr>
                <tr>
                    <td>Published:</td>
                    <td><asp:Label ID="lblPublished" runat="server" Text="No" /></td>
                </tr>
                <tr>
                    <td colspan="2">
                        <asp:CheckBox ID="chkIsDefaultArticle" runat="server" Text="Default article of its type" />
                        <asp:CheckBox ID="chkExcludeFromSearch" runat="server" Text="Exclude from search" />
                    </td>
                </tr>
                <tr>
                    <td>Tags:</td>
                    <td>
                        <asp:TextBox ID="txtSelectArticleTags" runat="server" />
                        <asp:Button ID="btnAddTag" runat="server" Text="Add tag" OnClick="btnAddTag_Click" CausesValidation="false" />
                        <asp:ListBox ID="lstArticleTags" runat="server" Rows="4" />
                        <asp:Button ID="btnRemoveTag" runat="server" Text="Remove tag" OnClick="btnRemoveTag_Click" CausesValidation="false" />
                    </td>
                </tr>
                <tr>
                    <td colspan="2">
                        <asp:Label ID="lblIsAllowedAddNewSections" runat="server" AssociatedControlID="chkIsLockedSections" Text="Locked sections:" />
                        <asp:CheckBox ID="chkIsLockedSections" runat="server" />
                        <asp:HiddenField ID="hdnIsLockedSections" runat="server" />
                        <asp:Label ID="lblIsSectionReorderEnable" runat="server" AssociatedControlID="chkIsSectionReorderEnable" Text="Section reordering:" />
                        <asp:CheckBox ID="chkIsSectionReorderEnable" runat="server" />
                        <asp:HiddenField ID="hdnIsSectionReorderEnable" runat="server" />
                    </td>
                </tr>
            </table>
            <uc:ArticleCustomPropertyEditor ID="acpArticleProperty" runat="server" DisplayTitle="true" />
        </div>
        <p class="buttons">
            <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            <asp:Button ID="btnSaveAndEdit" runat="server" Text="Save and Edit Sections" OnClick="btnSaveAndEdit_Click" />
            <asp:Button ID="btnAddEditSections" runat="server" Text="Sections" OnClick="btnAddEditSections_Click" CausesValidation="false" />
            <asp:Button ID="btnPublish" runat="server" Text="Publish" OnClick="btnPublish_Click" />
            <asp:HyperLink ID="reviewPublishButton" runat="server" Text="Publish review" CssClass="aDialog" Visible="false" />
            <asp:HyperLink ID="lnkAssociate" runat="server" Text="Associations" CssClass="aDialog" />
            <asp:HyperLink ID="lnkLocations" runat="server" Text="Locations" Visible="false" />
            <asp:HyperLink ID="lnkMetadata" runat="server" Text="Metadata" CssClass="aDialog" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
        </p>
    </div>
</asp:Content>
