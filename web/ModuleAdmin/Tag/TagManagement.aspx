<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Tag.TagManagement" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Tag Management" /></h1>
    <p>
        Search as <code>ContentType=Tag;TagName=name;ContentId=0</code>, or for the tags of a content item
        <code>ContentType=Category;TagName=;ContentId=id</code> (Category or Content).
    </p>
    <p>
        <asp:TextBox ID="txtSearch" runat="server" Columns="60" />
        <asp:Button ID="btnTags" runat="server" Text="Search" OnClick="btnTags_Click" />
        <asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
    </p>
    <asp:HiddenField ID="hdnTagId" runat="server" />
    <asp:GridView ID="gvTag" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvTag_RowDataBound" OnRowCommand="gvTag_RowCommand">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:BoundField DataField="TagName" HeaderText="Tag" />
            <asp:TemplateField HeaderText="User"><ItemTemplate><asp:Label ID="lblUser" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteTag" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
