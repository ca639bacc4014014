<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleTypeTemplates" MasterPageFile="~/MasterPage.master" Title="Article Type Templates" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1 id="hdrArticleList" runat="server">Article Type Templates</h1>
    <p><asp:HyperLink ID="addArticleTypeTemplate" runat="server" Text="Add article type template" CssClass="aDialog" /></p>
    <asp:GridView ID="articleTypeTemplateList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="articleTypeTemplateList_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Article type"><ItemTemplate><asp:Label ID="articleTypeName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Template"><ItemTemplate><asp:Label ID="templateName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Article detail page"><ItemTemplate><asp:Label ID="pageName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="editArticleTypeTemplate" runat="server" Text="Edit" CssClass="aDialog" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
