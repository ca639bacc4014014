<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Reviews.ReviewDashboard" MasterPageFile="~/MasterPage.master" Title="Review Dashboard" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Review Dashboard</h1>
    <p><a href="ReviewTypeList.aspx">Review types</a></p>
    <table class="form">
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="article_Id" Text="Review id" /></td>
            <td><asp:TextBox ID="article_Id" runat="server" Width="80" />
                <asp:CompareValidator runat="server" ControlToValidate="article_Id" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" ErrorMessage="The id is a number." /></td>
            <td><asp:Label runat="server" AssociatedControlID="reviewTitle" Text="Title" /></td>
            <td><asp:TextBox ID="reviewTitle" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="authorList" Text="Author" /></td>
            <td><asp:DropDownList ID="authorList" runat="server" AppendDataBoundItems="true"><asp:ListItem Text="- All -" Value="-1" /></asp:DropDownList></td>
            <td><asp:Label runat="server" AssociatedControlID="sortByColumnList" Text="Sort by" /></td>
            <td>
                <asp:DropDownList ID="sortByColumnList" runat="server">
                    <asp:ListItem Text="Created" Value="Created" />
                    <asp:ListItem Text="Modified" Value="Modified" />
                    <asp:ListItem Text="Title" Value="Title" />
                    <asp:ListItem Text="Id" Value="Id" />
                </asp:DropDownList>
            </td>
        </tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="fromDate" Text="Created from" /></td>
            <td><asp:TextBox ID="fromDate" runat="server" Width="100" /> (MM/dd/yyyy)</td>
            <td><asp:Label runat="server" AssociatedControlID="toDate" Text="to" /></td>
            <td><asp:TextBox ID="toDate" runat="server" Width="100" /></td>
        </tr>
    </table>
    <p>
        <asp:Button ID="filterButton" runat="server" Text="Filter" OnClick="FilterButton_Click" />
        <asp:Button ID="restButton" runat="server" Text="Reset" OnClick="RestButton_Click" CausesValidation="false" />
    </p>
    <asp:Label ID="messageLabel" runat="server" />
    <asp:GridView ID="reviewArticleList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="reviewArticleList_RowDataBound"
        OnRowCommand="reviewArticleList_RowCommand" EmptyDataText="No reviews found.">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="articleIdLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Title"><ItemTemplate><asp:Label ID="titleLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Label ID="reviewArticleType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Author"><ItemTemplate><asp:Label ID="reviewAuthor" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Created"><ItemTemplate><asp:Label ID="createdDateLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="E-mail verified"><ItemTemplate><asp:Label ID="emailVerified" runat="server" Text="&#9679;" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Status"><ItemTemplate><asp:Label ID="reviewStatus" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="editButton" runat="server" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="deleteReviewButton" runat="server" Text="Delete" CommandName="DeleteReview" CausesValidation="false"
                        OnClientClick="if (!confirm('Delete this review?')) return false;" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="reviewListPager" runat="server" OnPageIndexClickEvent="ReviewListPager_PageIndexClick" />
</asp:Content>
