<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleCommentList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Article Comments</h1>
    <fieldset class="filter">
        <asp:Label ID="lbArticleType" runat="server" AssociatedControlID="ddlArticleType" Text="Article type:" />
        <asp:DropDownList ID="ddlArticleType" runat="server" AutoPostBack="true" AppendDataBoundItems="true" OnSelectedIndexChanged="ddlArticleType_SelectedIndexChanged">
            <asp:ListItem Value="" Text="--Select Article Type--" />
        </asp:DropDownList>
        <asp:Label ID="lbArticleList" runat="server" AssociatedControlID="ddlArticleList" Text="Article:" />
        <asp:DropDownList ID="ddlArticleList" runat="server" AppendDataBoundItems="true">
            <asp:ListItem Value="" Text="--Select Article--" />
        </asp:DropDownList>
        <br />
        <asp:CheckBox ID="chkCommentById" runat="server" />
        <asp:Label ID="lblCommentById" runat="server" AssociatedControlID="txtCommentId" Text="Comment id:" />
        <asp:TextBox ID="txtCommentId" runat="server" Columns="6" />
        <br />
        <asp:CheckBox ID="chkTimeDuration" runat="server" Text="Between" />
        <asp:Label ID="lblStartDate" runat="server" AssociatedControlID="txtStartDate" Text="from:" />
        <asp:TextBox ID="txtStartDate" runat="server" Columns="10" />
        <asp:Label ID="lblEndDate" runat="server" AssociatedControlID="txtEndDate" Text="to:" />
        <asp:TextBox ID="txtEndDate" runat="server" Columns="10" />
        <asp:Button ID="btnRetrieveComments" runat="server" Text="Show comments" OnClick="btnRetrieveComments_Click" />
    </fieldset>
    <asp:GridView ID="gvArticleComment" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowCommand="gvArticleComment_RowCommand"
        OnRowDataBound="gvArticleComment_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Literal ID="ltrlId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Article id"><ItemTemplate><asp:Literal ID="ltrlArticleId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Article"><ItemTemplate><asp:Literal ID="ltrlArticle" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Comment"><ItemTemplate><asp:Literal ID="ltrlComment" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="User id"><ItemTemplate><asp:Literal ID="ltrlUserId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="E-mail"><ItemTemplate><asp:Literal ID="ltrlUserEmail" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Literal ID="ltrlUserName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Date"><ItemTemplate><asp:Literal ID="ltrlDate" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteComment" OnClientClick="return confirm('Delete this comment?');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Panel ID="pnlPaging" runat="server" Visible="false" CssClass="pager">
        <asp:LinkButton ID="lbtnStart" runat="server" Text="[First]" OnClick="lbtnStart_Click" />
        <asp:LinkButton ID="lbtnPrev" runat="server" Text="[Previous]" OnClick="lbtnPrev_Click" />
        <asp:Label ID="lblCurrent" runat="server" />
        <asp:LinkButton ID="lbtnNext" runat="server" Text="[Next]" OnClick="lbtnNext_Click" />
        <asp:LinkButton ID="lbtnEnd" runat="server" Text="[Last]" OnClick="lbtnEnd_Click" />
    </asp:Panel>
    <asp:HiddenField ID="hdnCommentId" runat="server" />
    <asp:LinkButton ID="lbtnAddComment" runat="server" Visible="false" />
</asp:Content>
