<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleSections" MasterPageFile="~/MasterPage.master" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="smScript" runat="server" />
    <script src="<%= ResolveUrl("~/Js/ArticleSections.js") %>" type="text/javascript"></script>
    <h1><asp:Label ID="lblHeader" runat="server" Text="Add/ Edit Article Sections" /></h1>
    <asp:HiddenField ID="hdnArticleId" runat="server" />
    <asp:HiddenField ID="hdnMediaUrl" runat="server" />
    <asp:HiddenField ID="hdnArticleSpecificCssClasses" runat="server" />
    <asp:HiddenField ID="hdnSiteId" runat="server" />
    <asp:HiddenField ID="hdnApplicationName" runat="server" />
    <asp:HiddenField ID="hdnCategoryList" runat="server" />
    <asp:HiddenField ID="hdnArticleTypeList" runat="server" />
    <asp:HiddenField ID="hdnIsTemplate" runat="server" />
    <div id="articleSections" class="sectionEditor">
        <p class="buttons">
            <input type="button" id="btnAddSection" value="Add text section" />
            <input type="button" id="btnSaveSections" value="Save sections" />
            <input type="button" id="btnPreviewSections" value="Preview" />
        </p>
        <p>
            <asp:Label runat="server" AssociatedControlID="ddlCssClass" Text="Class of new text:" />
            <asp:DropDownList ID="ddlCssClass" runat="server" />
            <asp:Label runat="server" AssociatedControlID="ddlTags" Text="Tags:" />
            <asp:DropDownList ID="ddlTags" runat="server" />
        </p>
        <ol id="sectionList"></ol>
        <div id="sectionPreview"></div>
    </div>
    <fieldset class="resourceSettings">
        <legend>Resource settings</legend>
        <p>Restricted items: <asp:CheckBoxList ID="chklItemRestricted" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></p>
        <p>Text plug-ins: <asp:CheckBoxList ID="chklPluginTypes" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></p>
        <p>
            Image class: <asp:DropDownList ID="ddlImagePluginCssClass" runat="server" />
            Link class: <asp:DropDownList ID="ddlLinkPluginCssClass" runat="server" />
            Link resource class: <asp:DropDownList ID="ddlLinkResourceCssClass" runat="server" />
        </p>
        <p>
            Product list: <asp:DropDownList ID="ddlProductListDisplayItems" runat="server" />
            <asp:ListBox ID="lstDisplayItems" runat="server" Rows="3" />
            <asp:ListBox ID="lstProducts" runat="server" Rows="3" />
            Thumbnail: <asp:DropDownList ID="ddlThumbSize" runat="server" />
        </p>
        <p>Lead form: <asp:DropDownList ID="ddlLeadType" runat="server" /></p>
        <p>
            Article list: <asp:ListBox ID="lstArticles" runat="server" Rows="3" />
            <asp:DropDownList ID="ddlArticleListDisplayItems" runat="server" />
            <asp:ListBox ID="lstArticleListDisplayItems" runat="server" Rows="3" />
            Thumbnail size: <asp:DropDownList ID="ddlArticleThumbnailSize" runat="server" />
        </p>
        <p>Multimedia gallery: <asp:DropDownList ID="mediaGalleryType" runat="server" /></p>
        <p>Ratings: <asp:CheckBoxList ID="chklratingCustomProperties" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></p>
    </fieldset>
</asp:Content>
