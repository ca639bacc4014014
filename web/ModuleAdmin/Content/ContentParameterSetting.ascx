<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Content.ContentParameterSetting" %>
<asp:GridView ID="gvListItems" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvListItems_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Parameter"><ItemTemplate><asp:Label ID="parametertype" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Value"><ItemTemplate><asp:TextBox ID="parameterVal" runat="server" Width="350" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
