<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Forum.ForumThread" MasterPageFile="~/MasterPage.master" Title="Forum Threads" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Forum Threads" /></h1>
    <p>
        <asp:Label runat="server" AssociatedControlID="ddlTopicList" Text="Topic:" />
        <asp:DropDownList ID="ddlTopicList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTopicList_SelectedIndexChanged" />
        <asp:HyperLink ID="lnkAddForumThread" runat="server" Text="Add thread" CssClass="aDialog" />
        <a href="ForumTopic.aspx">Topics</a>
    </p>
    <asp:HiddenField ID="hdnForumThreadId" runat="server" />
    <asp:GridView ID="gvForumThread" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowCommand="gvForumThread_RowCommand"
        OnRowDataBound="gvForumThread_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Thread">
                <ItemTemplate>
                    <asp:HyperLink ID="lnkPosts" runat="server" Text='<%# Eval("Title") %>' NavigateUrl='<%# "ForumThreadPost.aspx?fthid=" + Eval("Id") + "&detail=yes" %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="User"><ItemTemplate><asp:Label ID="lblUser" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Nickname"><ItemTemplate><asp:Label ID="lblNickname" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Created" HeaderText="Created" DataFormatString="{0:MM/dd/yyyy}" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteThread"
                        OnClientClick="if (!confirm('Delete this thread with its posts?')) return false;" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pgForum" runat="server" OnPageIndexClickEvent="pgForum_PageIndexClick" />
</asp:Content>
