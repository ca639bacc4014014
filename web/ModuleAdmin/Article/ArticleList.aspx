<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1 id="hdrArticleList" runat="server">Article List</h1>
    <div id="divMenue" runat="server" class="tabs">
        <asp:LinkButton ID="lbtnActiveArticles" runat="server" Text="Active Articles" CommandArgument="1" OnClick="lbtnTab_Click" CausesValidation="false" />
        <asp:LinkButton ID="lbtnArchivedArticles" runat="server" Text="Archived Articles" CommandArgument="2" OnClick="lbtnTab_Click" CausesValidation="false" />
    </div>
    <p>
        <a href="DeletedArticleList.aspx">Deleted articles</a> |
        <a href="ArticleList.aspx?iat=true">Article templates</a> |
        <a href="ArticleTypeList.aspx">Article types</a> |
        <a href="AuthorList.aspx">Authors</a> |
        <a href="ArticleCommentList.aspx">Comments</a>
    </p>
    <asp:PlaceHolder ID="cphArticlesControl" runat="server" />
</asp:Content>
