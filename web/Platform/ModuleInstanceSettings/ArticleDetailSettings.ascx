<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ArticleDetailSettings" %>
<table class="form">
    <tr><th>Use Article Title As Module Title</th><td><asp:CheckBox ID="chkUseArticleAsModuleTitle" runat="server" /><asp:HiddenField ID="hdnUseArticleAsModuleTitle" runat="server" /></td></tr>
    <tr><th>Primary Article Detail Module</th><td><asp:CheckBox ID="chkIsPrimaryModule" runat="server" /><asp:HiddenField ID="hdnIsPrimaryModule" runat="server" /></td></tr>
    <tr><th>Hide When Empty</th><td><asp:CheckBox ID="chkHideWhenEmpty" runat="server" /><asp:HiddenField ID="hdnHideWhenEmpty" runat="server" /></td></tr>
    <tr><th>Show Unpublished Articles</th><td><asp:CheckBox ID="chkShowUnpublished" runat="server" /><asp:HiddenField ID="hdnShowUnpublished" runat="server" /></td></tr>
    <tr><th>Enable Web Analytics</th><td><asp:CheckBox ID="chkEnableWebAnalytics" runat="server" /><asp:HiddenField ID="hdnEnableWebAnalytics" runat="server" /></td></tr>
</table>
<asp:Panel ID="pnlAssociatedSections" runat="server" Visible="false">
    <asp:Label ID="lblSectionsAssociated" runat="server" Text="Template sections shown" />
    <asp:CheckBoxList ID="chklSections" runat="server" />
</asp:Panel>
<asp:HiddenField ID="hdnSectionsAssociated" runat="server" />
