<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorOfficeSetupControl" %>
<asp:GridView ID="gvOfficeSetupAction" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvOfficeSetupAction_RowDataBound" EmptyDataText="The site has no lead types.">
    <Columns>
        <asp:TemplateField HeaderText="Enabled">
            <ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" /><asp:HiddenField ID="hdnActionId" runat="server" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Lead Type"><ItemTemplate><asp:Literal ID="ltlName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:TextBox ID="txtDescription" runat="server" Width="400" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
