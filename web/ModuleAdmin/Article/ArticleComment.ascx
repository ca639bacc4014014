<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleComment" %>
<p>
    <asp:Label runat="server" AssociatedControlID="txtComment" Text="Comment:" /><br />
    <asp:TextBox ID="txtComment" runat="server" TextMode="MultiLine" Rows="6" Columns="60" />
</p>
<p><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" /></p>
<asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
