<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.DeletedArticleList" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1 id="hdrArticleList" runat="server">Deleted Article List</h1>
    <fieldset class="filter">
        <asp:Label runat="server" AssociatedControlID="ddlArticleType" Text="Type:" />
        <asp:DropDownList ID="ddlArticleType" runat="server" AppendDataBoundItems="true">
            <asp:ListItem Value="-1" Text="- All -" />
        </asp:DropDownList>
        <asp:Label runat="server" AssociatedControlID="txtDeletedArticleTitle" Text="Title:" />
        <asp:TextBox ID="txtDeletedArticleTitle" runat="server" />
        <asp:Label runat="server" AssociatedControlID="txtDeletedArticleId" Text="Id:" />
        <asp:TextBox ID="txtDeletedArticleId" runat="server" Columns="6" />
        <asp:CompareValidator ID="cvDeletedArticleId" runat="server" ControlToValidate="txtDeletedArticleId" Type="Integer" Operator="DataTypeCheck"
            ErrorMessage="The id is a number." Display="Dynamic" />
        <br />
        <asp:Label runat="server" AssociatedControlID="txtStartDate" Text="Published from:" />
        <asp:TextBox ID="txtStartDate" runat="server" CssClass="txtStartDate" Columns="10" />
        <asp:Label runat="server" AssociatedControlID="txtEndDate" Text="to:" />
        <asp:TextBox ID="txtEndDate" runat="server" CssClass="txtEndDate" Columns="10" />
        <asp:Label runat="server" AssociatedControlID="authorList" Text="Author:" />
        <asp:DropDownList ID="authorList" runat="server" AppendDataBoundItems="true">
            <asp:ListItem Value="-1" Text="- All -" />
        </asp:DropDownList>
        <asp:CheckBoxList ID="chklFeaturedSettingsFilter" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Text="Level 1" />
            <asp:ListItem Text="Level 2" />
            <asp:ListItem Text="Level 3" />
            <asp:ListItem Text="No Levels" />
        </asp:CheckBoxList>
        <asp:CheckBox ID="chkDeletedTemplates" runat="server" Text="Deleted templates" />
        <asp:Button ID="btnfilter" runat="server" Text="Filter" OnClick="btnfilter_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
    </fieldset>
    <asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
    <asp:GridView ID="gvDeletedArticles" runat="server" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid"
        OnSorting="gvDeletedArticles_Sorting" OnDataBound="gvDeletedArticles_DataBound" OnRowCommand="gvDeletedArticles_RowCommand"
        OnRowDataBound="gvDeletedArticles_RowDataBound">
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
            <asp:CheckBoxField DataField="Published" HeaderText="Published" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lbtnRestore" runat="server" Text="Restore" CommandName="RestoreArticle" CausesValidation="false" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete permanently" CommandName="DeleteArticle" CausesValidation="false"
                        OnClientClick="return confirm('Delete this article for good?');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerDeletedArticleList" runat="server" OnPageIndexClickEvent="pagerDeletedArticleList_PageIndexClick" />
</asp:Content>
