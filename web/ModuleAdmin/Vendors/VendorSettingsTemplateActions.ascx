<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorSettingsTemplateActions" %>
<p><asp:CheckBox ID="chkSpecify" runat="server" Text="Specify the actions of the template" AutoPostBack="true" OnCheckedChanged="chkSpecify_CheckedChanged" /></p>
<asp:GridView ID="gvAction" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvAction_RowDataBound" EmptyDataText="The site has no lead types.">
    <Columns>
        <asp:TemplateField HeaderText="Enabled">
            <ItemTemplate>
                <asp:CheckBox ID="chkEnabled" runat="server" />
                <asp:HiddenField ID="hdnActionId" runat="server" />
                <asp:HiddenField ID="hdnActionContentId" runat="server" />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Action"><ItemTemplate><asp:Literal ID="ltlName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Default"><ItemTemplate><asp:RadioButton ID="rdbDefault" runat="server" GroupName="DefaultAction" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Order"><ItemTemplate><asp:TextBox ID="txtOrder" runat="server" Width="40" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
