<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Forum.ForumThreadPost" MasterPageFile="~/MasterPage.master" Title="Forum Threads and Posts" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajax" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Forum Threads and Posts" /></h1>
    <table class="form">
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="ddlTopic" Text="Topic:" /></td>
            <td>
                <asp:DropDownList ID="ddlTopic" runat="server" AppendDataBoundItems="true">
                    <asp:ListItem Value="0" Text="- All topics -" />
                </asp:DropDownList>
            </td>
        </tr>
        <tr>
            <td>Show:</td>
            <td>
                <asp:RadioButton ID="rdbThread" runat="server" GroupName="resultType" Text="Threads" AutoPostBack="true" OnCheckedChanged="rdbThread_CheckedChanged" />
                <asp:RadioButton ID="rdbPost" runat="server" GroupName="resultType" Text="Posts" AutoPostBack="true" OnCheckedChanged="rdbPost_CheckedChanged" />
            </td>
        </tr>
        <tr>
            <td>Find:</td>
            <td>
                <asp:RadioButton ID="rdbMostRecent" runat="server" GroupName="searchType" Text="Most recent" AutoPostBack="true" OnCheckedChanged="rdbMostRecent_CheckedChanged" />
                <asp:RadioButton ID="rdbThreadId" runat="server" GroupName="searchType" Text="Thread id:" AutoPostBack="true" OnCheckedChanged="rdbThreadId_CheckedChanged" />
                <asp:TextBox ID="txtThreadId" runat="server" Columns="6" Visible="false" />
                <ajax:FilteredTextBoxExtender ID="fteThreadId" runat="server" TargetControlID="txtThreadId" FilterType="Numbers" />
                <asp:RadioButton ID="rdbDateRange" runat="server" GroupName="searchType" Text="Date range" AutoPostBack="true" OnCheckedChanged="rdbDateRange_CheckedChanged" />
            </td>
        </tr>
        <tr id="trPost" runat="server">
            <td></td>
            <td>
                <asp:RadioButton ID="rdbPostId" runat="server" GroupName="searchType" Text="Post id:" AutoPostBack="true" OnCheckedChanged="rdbPostId_CheckedChanged" />
                <asp:TextBox ID="txtPostId" runat="server" Columns="6" Visible="false" />
                <ajax:FilteredTextBoxExtender ID="ftePostId" runat="server" TargetControlID="txtPostId" FilterType="Numbers" />
            </td>
        </tr>
    </table>
    <table id="tblDateRange" runat="server" class="form" visible="false">
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="txtFromDate" Text="From (MM/dd/yyyy):" /></td>
            <td><asp:TextBox ID="txtFromDate" runat="server" Columns="10" /></td>
            <td><asp:Label runat="server" AssociatedControlID="txtToDate" Text="To:" /></td>
            <td><asp:TextBox ID="txtToDate" runat="server" Columns="10" /></td>
        </tr>
    </table>
    <p>
        <asp:Button ID="btnRetrieve" runat="server" Text="Show" OnClick="btnRetrieve_Click" />
        <asp:HiddenField ID="hdnIsPostBack" runat="server" />
    </p>
    <h2><asp:Label ID="lblResultHeader" runat="server" /></h2>
    <asp:HiddenField ID="hdnThreadId" runat="server" />
    <asp:GridView ID="gvForumThread" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowCommand="gvForumThread_RowCommand"
        OnRowDataBound="gvForumThread_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:TemplateField HeaderText="Thread"><ItemTemplate><asp:HyperLink ID="lnkTitle" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="User"><ItemTemplate><asp:Label ID="lblThreadUser" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Nickname"><ItemTemplate><asp:Label ID="lblNickname" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Created"><ItemTemplate><asp:Label ID="lblCreated" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkAddPost" runat="server" Text="Add post" CssClass="aDialog" />
                    <asp:HyperLink ID="lnkEditThread" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:LinkButton ID="lbtnDeleteThread" runat="server" Text="Delete" CommandName="DeleteThread"
                        OnClientClick="if (!confirm('Delete this thread with its posts?')) return false;" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Label ID="lblThreadName" runat="server" /></p>
    <asp:HiddenField ID="hdnPostId" runat="server" />
    <asp:GridView ID="gvForumThreadPost" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowCommand="gvForumThreadPost_RowCommand"
        OnRowDataBound="gvForumThreadPost_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:BoundField DataField="Subject" HeaderText="Subject" />
            <asp:BoundField DataField="Post" HeaderText="Post" HtmlEncode="false" />
            <asp:TemplateField HeaderText="User"><ItemTemplate><asp:Label ID="lblPostUser" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Nickname"><ItemTemplate><asp:Label ID="lblPostNickname" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Created"><ItemTemplate><asp:Label ID="lblCreated" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEditPost" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:LinkButton ID="lbtnDeletePost" runat="server" Text="Delete" CommandName="DeletePost"
                        OnClientClick="if (!confirm('Delete this post?')) return false;" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pgForum" runat="server" OnPageIndexClickEvent="pgForum_PageIndexClick" />
</asp:Content>
