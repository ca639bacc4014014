<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArchivedArticleList" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<fieldset class="filter">
    <asp:Label runat="server" AssociatedControlID="ddlArticleType" Text="Type:" />
    <asp:DropDownList ID="ddlArticleType" runat="server" AppendDataBoundItems="true" EnableViewState="false">
        <asp:ListItem Value="-1" Text="- All -" />
    </asp:DropDownList>
    <asp:Label runat="server" AssociatedControlID="txtArticleTitle" Text="Title:" />
    <asp:TextBox ID="txtArticleTitle" runat="server" />
    <asp:Label runat="server" AssociatedControlID="txtArticleAuthor" Text="Author:" />
    <asp:TextBox ID="txtArticleAuthor" runat="server" />
    <asp:Label runat="server" AssociatedControlID="txtArticleId" Text="Id:" />
    <asp:TextBox ID="txtArticleId" runat="server" Columns="6" />
    <asp:CompareValidator ID="cvArticleId" runat="server" ControlToValidate="txtArticleId" Type="Integer" Operator="DataTypeCheck"
        ErrorMessage="The id is a number." Display="Dynamic" />
    <asp:Button ID="btnArchivedfilter" runat="server" Text="Filter" OnClick="Filter_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="Reset_Click" CausesValidation="false" />
</fieldset>
<asp:GridView ID="gvArticles" runat="server" AutoGenerateColumns="false" CssClass="grid"
    OnDataBound="Articles_DataBound" OnRowDataBound="Articles_RowDataBound">
    <Columns>
        <asp:BoundField DataField="ArticleId" HeaderText="Id" />
        <asp:BoundField DataField="TypeId" HeaderText="Type" />
        <asp:BoundField DataField="Title" HeaderText="Title" />
        <asp:BoundField DataField="AuthorName" HeaderText="Author" />
        <asp:BoundField DataField="DatePublished" HeaderText="Published" DataFormatString="{0:MM/dd/yyyy}" />
        <asp:BoundField DataField="Archived" HeaderText="Archived" DataFormatString="{0:MM/dd/yyyy}" />
        <asp:TemplateField HeaderText="Restore">
            <ItemTemplate>
                <asp:ImageButton ID="ibtnArticleRestore" runat="server" OnClick="ArticleRestore_Click" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="pagerArticleList" runat="server" OnPageIndexClickEvent="ArticleList_PageIndexClick" />
