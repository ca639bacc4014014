<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ActiveArticleList" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<fieldset class="filter">
    <asp:Label runat="server" AssociatedControlID="ddlArticleType" Text="Type:" />
    <asp:DropDownList ID="ddlArticleType" runat="server" AppendDataBoundItems="true" EnableViewState="false">
        <asp:ListItem Value="-1" Text="- All -" />
    </asp:DropDownList>
    <asp:Label runat="server" AssociatedControlID="txtArticleTitle" Text="Title:" />
    <asp:TextBox ID="txtArticleTitle" runat="server" />
    <asp:Label runat="server" AssociatedControlID="txtArticleId" Text="Id:" />
    <asp:TextBox ID="txtArticleId" runat="server" Columns="6" />
    <asp:CompareValidator ID="cvArticleId" runat="server" ControlToValidate="txtArticleId" Type="Integer" Operator="DataTypeCheck"
        ErrorMessage="The id is a number." Display="Dynamic" />
    <br />
    <asp:Label runat="server" AssociatedControlID="txtStartDate" Text="Published from:" />
    <asp:TextBox ID="txtStartDate" runat="server" CssClass="txtStartDate" Columns="10" />
    <asp:Label runat="server" AssociatedControlID="txtEndDate" Text="to:" />
    <asp:TextBox ID="txtEndDate" runat="server" CssClass="txtEndDate" Columns="10" />
    <asp:Label runat="server" AssociatedControlID="authorList" Text="Author:" />
    <asp:DropDownList ID="authorList" runat="server" AppendDataBoundItems="true" EnableViewState="false">
        <asp:ListItem Value="-1" Text="- All -" />
    </asp:DropDownList>
    <asp:CheckBoxList ID="chklFeaturedSettingsFilter" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
        <asp:ListItem Text="Level 1" />
        <asp:ListItem Text="Level 2" />
        <asp:ListItem Text="Level 3" />
        <asp:ListItem Text="No Levels" />
    </asp:CheckBoxList>
    <asp:Button ID="btnfilter" runat="server" Text="Filter" OnClick="btnfilter_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
</fieldset>
<p>
    <a id="lnkAddArticle" runat="server" href="~/ModuleAdmin/Article/AddArticle.aspx">Add new article</a>
    <a id="lnkAssociate" runat="server" href="~/ModuleAdmin/Content/ContentToContentList.aspx">Content associations</a>
</p>
<asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
<asp:GridView ID="gvArticles" runat="server" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid"
    OnSorting="gvArticles_Sorting" OnDataBound="gvArticles_DataBound" OnRowCommand="gvArticles_RowCommand" OnRowDataBound="gvArticles_RowDataBound">
    <Columns>
        <asp:BoundField DataField="Id" HeaderText="Id" SortExpression="Id" />
        <asp:BoundField DataField="TypeId" HeaderText="Type" SortExpression="Type" />
        <asp:BoundField DataField="Title" HeaderText="Title" SortExpression="Title" />
        <asp:TemplateField HeaderText="Author">
            <ItemTemplate><asp:Label ID="authorName" runat="server" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Featured">
            <ItemTemplate>
                <asp:CheckBoxList ID="chklFeaturedSettings" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                    <asp:ListItem Text="1" />
                    <asp:ListItem Text="2" />
                    <asp:ListItem Text="3" />
                </asp:CheckBoxList>
            </ItemTemplate>
        </asp:TemplateField>
        <asp:BoundField DataField="Created" HeaderText="Created" SortExpression="Created" DataFormatString="{0:MM/dd/yyyy}" />
        <asp:BoundField DataField="Modified" HeaderText="Modified" SortExpression="modified" DataFormatString="{0:MM/dd/yyyy HH:mm}" />
        <asp:CheckBoxField DataField="Published" HeaderText="Published" SortExpression="Published" />
        <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" SortExpression="Enabled" />
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" />
                <asp:HyperLink ID="lbtnClone" runat="server" Text="Clone" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteArticle" CausesValidation="false"
                    OnClientClick="return confirm('Delete this article?');" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="pagerArticleList" runat="server" OnPageIndexClickEvent="pagerArticleList_PageIndexClick" />
