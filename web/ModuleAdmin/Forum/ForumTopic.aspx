<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Forum.ForumTopic" MasterPageFile="~/MasterPage.master" Title="Forum Topics" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Forum Topics" /></h1>
    <p>
        <asp:HyperLink ID="lnkAddForumTopic" runat="server" Text="Add topic" CssClass="aDialog" />
        <a href="ForumThreadPost.aspx">Threads and posts</a>
    </p>
    <asp:HiddenField ID="hdnForumTopicId" runat="server" />
    <asp:GridView ID="gvForumTopic" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowCommand="gvForumTopic_RowCommand"
        OnRowDataBound="gvForumTopic_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:TemplateField HeaderText="Topic">
                <ItemTemplate>
                    <asp:HyperLink ID="lnkThreads" runat="server" Text='<%# Eval("Title") %>' NavigateUrl='<%# "ForumThread.aspx?ftid=" + Eval("Id") %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="Description" HeaderText="Description" HtmlEncode="false" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField HeaderText="Order">
                <ItemTemplate>
                    <asp:LinkButton ID="lbtnMoveUp" runat="server" Text="Up" CommandName="MoveUpButton" />
                    <asp:LinkButton ID="lbtnMoveDown" runat="server" Text="Down" CommandName="MoveDownButton" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEditTopic" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteTopic"
                        OnClientClick="if (!confirm('Delete this topic with its threads and posts?')) return false;" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pgForum" runat="server" OnPageIndexClickEvent="pgForum_PageIndexClick" />
</asp:Content>
