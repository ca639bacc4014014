<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignTypeEmailTemplates" %>
<asp:GridView ID="gvEmailTemplate" runat="server" AutoGenerateColumns="false" AllowSorting="true" EmptyDataText="No enabled e-mail templates."
    OnDataBound="gvEmailTemplate_DataBound" OnSorting="gvEmailTemplate_Sorting">
    <Columns>
        <asp:BoundField DataField="Id" HeaderText="Id" SortExpression="id" />
        <asp:BoundField DataField="TemplateName" HeaderText="Template" SortExpression="name" />
        <asp:TemplateField HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Default HTML template"><ItemTemplate><asp:CheckBox ID="defaultHtmlCheckBox" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Default text template"><ItemTemplate><asp:CheckBox ID="defaultTextCheckBox" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
