<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorContactEmail" %>
<p>
    E-mail: <asp:TextBox ID="txtEmail" runat="server" Width="300" />
    <asp:CustomValidator ID="emailAddressValidator" runat="server" ControlToValidate="txtEmail" Display="Dynamic" />
    <asp:Button ID="btnAddEmail" runat="server" Text="Add" OnClick="btnAddEmail_Click" CausesValidation="false" />
</p>
<asp:GridView ID="gvEmail" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvEmail_RowDataBound" OnRowCommand="gvEmail_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="E-mail"><ItemTemplate><asp:Label ID="lblEmail" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveEmail" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
