<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.CompressionGroups" MasterPageFile="~/MasterPage.master" %>
<%@ Register TagPrefix="vp" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <asp:Panel ID="pnlCompressionGroupList" runat="server">
        <div id="divCompressionGroupSearch" runat="server">
            Name <asp:TextBox ID="txtGroupName" runat="server" />
            Id <asp:TextBox ID="txtGroupId" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
        </div>
        <p><asp:HyperLink ID="lnkAddGroup" runat="server" CssClass="aDialog" Text="Add group" /></p>
        <asp:GridView ID="gvCompressionGroups" runat="server" AutoGenerateColumns="false" EmptyDataText="No compression groups."
            OnRowDataBound="gvCompressionGroups_RowDataBound" OnRowCommand="gvCompressionGroups_RowCommand">
            <Columns>
                <asp:BoundField DataField="Id" HeaderText="Id" />
                <asp:BoundField DataField="GroupName" HeaderText="Name" />
                <asp:BoundField DataField="GroupTitle" HeaderText="Title" />
                <asp:TemplateField HeaderText="Edit">
                    <ItemTemplate><asp:HyperLink ID="lnkEditCompressionGroup" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Default"><ItemTemplate><asp:CheckBox ID="chkIsDefaultGroup" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Sort order"><ItemTemplate><asp:Label ID="lblSortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Created"><ItemTemplate><asp:Label ID="lblCreatedDate" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Modified"><ItemTemplate><asp:Label ID="lblModifiedDate" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkProducts" runat="server" Text="Products" />
                        <asp:LinkButton ID="lbtnEnable" runat="server" CommandName="EnableGroup" CommandArgument='<%# Eval("Id") %>'><asp:Image ID="imgEnabledState" runat="server" /></asp:LinkButton>
                        <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteGroup" Text="Delete" OnClientClick="return confirm('Delete the group?');" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <vp:Pager ID="CompressionGroupListPager" runat="server" />
    </asp:Panel>
</asp:Content>
