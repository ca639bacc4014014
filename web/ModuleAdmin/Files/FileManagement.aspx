<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Files.FileManagement" MasterPageFile="~/MasterPage.master" Title="Files" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Files</h1>
    <p><asp:HyperLink ID="lnkAddFile" runat="server" CssClass="aDialog" Text="Add file" /></p>
    <asp:GridView ID="gvFile" runat="server" AutoGenerateColumns="false" EmptyDataText="No files." OnRowDataBound="gvFile_RowDataBound">
        <Columns>
            <asp:BoundField DataField="FileName" HeaderText="File name" />
            <asp:BoundField DataField="MimeType" HeaderText="MIME type" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
