<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorContactPhone" %>
<p>
    Phone number: <asp:TextBox ID="txtPhoneNumber" runat="server" />
    <asp:RequiredFieldValidator ID="rfvPhoneNumber" runat="server" ControlToValidate="txtPhoneNumber" ValidationGroup="Phone" ErrorMessage="Please enter a phone number." Display="Dynamic" />
    <asp:Button ID="btnAddPhoneNumber" runat="server" Text="Add" OnClick="btnAddPhoneNumber_Click" CausesValidation="false" />
</p>
<asp:GridView ID="gvPhoneNumber" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvPhoneNumber_RowDataBound" OnRowCommand="gvPhoneNumber_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Phone Number"><ItemTemplate><asp:Label ID="lblPhoneNumber" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemovePhoneNumber" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
