<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleTypeList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Article Types</h1>
    <p>
        <asp:HyperLink ID="lnkAddArticleType" runat="server" Text="Add article type" CssClass="aDialog" />
        <asp:HyperLink ID="lnkChangeArticleType" runat="server" Text="Change the type of articles" CssClass="aDialog" />
    </p>
    <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress>
    <asp:GridView ID="gvArticleTypes" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvArticleTypes_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:BoundField DataField="ArticleTypeName" HeaderText="Article type" />
            <asp:CheckBoxField DataField="ContentBased" HeaderText="Content based" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:HyperLink ID="lnkParameter" runat="server" Text="Parameters" CssClass="aDialog" />
                    <asp:HyperLink ID="articleTypeTemplateLink" runat="server" Text="Templates" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:HiddenField ID="hdnArticleTypeId" runat="server" />
    <asp:LinkButton ID="lbtnHiddenParameter" runat="server" Visible="false" />
</asp:Content>
