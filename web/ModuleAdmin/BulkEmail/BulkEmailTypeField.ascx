<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.BulkEmailTypeField" %>
<p>User field <asp:DropDownList ID="ddlFields" runat="server" />
    <asp:CheckBox ID="chkIsCampaignTypeRelated" runat="server" Text="Options are the campaign types" />
    <asp:Button ID="btnAddField" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddField_Click" /></p>
<asp:GridView ID="gvBulkEmailTypeField" runat="server" AutoGenerateColumns="false" EmptyDataText="No user fields."
    OnRowDataBound="gvBulkEmailTypeField_RowDataBound" OnRowCommand="gvBulkEmailTypeField_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="User field"><ItemTemplate><asp:Literal ID="ltlUserField" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Campaign types as options"><ItemTemplate><asp:CheckBox ID="chkCampaignTypeRelated" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteField" CausesValidation="false" Text="Delete" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
