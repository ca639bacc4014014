<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ChangeArticleType" %>
<table class="form">
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="ddlOldArticleType" Text="Old article type:" /></td>
        <td>
            <asp:DropDownList ID="ddlOldArticleType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOldArticleType_SelectedIndexChanged" />
            <asp:RequiredFieldValidator ID="rfvOldArticleType" runat="server" ControlToValidate="ddlOldArticleType" Display="Dynamic" ErrorMessage="Choose the old article type." />
            <asp:DropDownList ID="ddlOldArticleTemplate" runat="server" />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="ddlNewArticleType" Text="New article type:" /></td>
        <td>
            <asp:DropDownList ID="ddlNewArticleType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNewArticleType_SelectedIndexChanged" />
            <asp:RequiredFieldValidator ID="rfvNewArticleType" runat="server" ControlToValidate="ddlNewArticleType" Display="Dynamic" ErrorMessage="Choose the new article type." />
            <asp:DropDownList ID="ddlNewArticleTemplate" runat="server" />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtArticle" Text="Article id:" /></td>
        <td>
            <asp:TextBox ID="txtArticle" runat="server" />
            <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" CausesValidation="false" />
        </td>
    </tr>
</table>
<asp:GridView ID="gvArticles" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvArticles_RowDataBound" OnRowCommand="gvArticles_RowCommand">
    <Columns>
        <asp:BoundField DataField="Id" HeaderText="Id" />
        <asp:BoundField DataField="Title" HeaderText="Title" />
        <asp:TemplateField>
            <ItemTemplate><asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="Remove" CausesValidation="false" /></ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
