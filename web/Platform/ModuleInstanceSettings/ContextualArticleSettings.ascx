<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ContextualArticleSettings" %>
<table class="form">
    <tr><th>Article Type</th><td><asp:DropDownList ID="articleTypeDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ArticleTypeDropDown_SelectedIndexChanged" /><asp:HiddenField ID="articleTypeId" runat="server" /></td></tr>
    <tr><th>Article Template</th><td><asp:DropDownList ID="articleTemplateDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ArticleTemplateDropDown_SelectedIndexChanged" /><asp:HiddenField ID="articleTemplateId" runat="server" /></td></tr>
    <tr><th>Hide When Empty</th><td><asp:CheckBox ID="hideWhenEmptyCheck" runat="server" /><asp:HiddenField ID="hideWhenEmptyHidden" runat="server" /></td></tr>
    <tr><th>Show Unpublished Articles</th><td><asp:CheckBox ID="showUnpublishedCheck" runat="server" /><asp:HiddenField ID="showUnpublishedHidden" runat="server" /></td></tr>
</table>
<asp:Panel ID="pnlAssociatedSections" runat="server" Visible="false">
    <asp:Label ID="sectionsAssociatedLabel" runat="server" Text="Template sections shown" />
    <asp:CheckBoxList ID="sectionsCheckList" runat="server" />
</asp:Panel>
<asp:HiddenField ID="sectionsAssociatedHidden" runat="server" />
