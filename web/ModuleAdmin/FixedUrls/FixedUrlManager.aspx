<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.FixedUrls.FixedUrlManager" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Fixed URLs</h1>
    <p>
        Content type <asp:DropDownList ID="ddlContentType" runat="server" />
        Content id <asp:TextBox ID="txtContentId" runat="server" />
        <asp:Button ID="btnRetrieve" runat="server" Text="Find" OnClick="btnRetrieve_Click" />
    </p>
    <asp:GridView ID="gvFixedUrl" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvFixedUrl_RowDataBound">
        <Columns>
            <asp:BoundField HeaderText="Fixed URL" DataField="Url" />
            <asp:BoundField HeaderText="Query string" DataField="QueryString" />
            <asp:BoundField HeaderText="Content type" DataField="ContentType" />
            <asp:BoundField HeaderText="Content id" DataField="ContentId" />
            <asp:TemplateField HeaderText="Page"><ItemTemplate><asp:Label ID="lblPageName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkSettings" runat="server" Text="Settings" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
