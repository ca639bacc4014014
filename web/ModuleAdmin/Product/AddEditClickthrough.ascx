<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddEditClickthrough" %>
<asp:GridView ID="gvClickthrough" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="The site has no clickthrough actions."
    OnRowDataBound="gvClickthrough_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Clickthrough"><ItemTemplate><asp:Literal ID="ltlActionTitle" runat="server" /><asp:HiddenField ID="hdnActionId" runat="server" /><asp:HiddenField ID="hdnActionUrlId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="URL"><ItemTemplate><asp:TextBox ID="txtActionUrl" runat="server" Columns="50" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="New Window"><ItemTemplate><asp:CheckBox ID="chkNewWindow" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
