<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleTypes" %>
<p>
    <asp:Label runat="server" AssociatedControlID="txtArticleType" Text="Article type:" />
    <asp:TextBox ID="txtArticleType" runat="server" />
    <asp:RequiredFieldValidator ID="rfvArticleType" runat="server" ControlToValidate="txtArticleType" Display="Dynamic" ErrorMessage="Enter the article type's name." />
</p>
<p>
    <asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" />
    <asp:CheckBox ID="chkContentBased" runat="server" Text="Content based" />
</p>
<p><asp:HyperLink ID="lnkParameters" runat="server" Text="Parameters" /></p>
