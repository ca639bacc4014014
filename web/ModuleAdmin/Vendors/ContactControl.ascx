<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.ContactControl" %>
<p><asp:HyperLink ID="lnkAddContact" runat="server" Text="Add Contact" CssClass="aDialog" /></p>
<asp:GridView ID="gvContact" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvContact_RowDataBound" OnRowCommand="gvContact_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Literal ID="ltlContactType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Locations">
            <ItemTemplate><asp:PlaceHolder ID="phLocation" runat="server" /><asp:HyperLink ID="lnkAddLocation" runat="server" Text="Add" CssClass="aDialog" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Address">
            <ItemTemplate><asp:PlaceHolder ID="phAddress" runat="server" /><asp:HyperLink ID="lnkAddAddress" runat="server" Text="Add" CssClass="aDialog" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="E-mails">
            <ItemTemplate><asp:PlaceHolder ID="phEmail" runat="server" /><asp:HyperLink ID="lnkAddEmail" runat="server" Text="Add" CssClass="aDialog" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Phone Numbers">
            <ItemTemplate><asp:PlaceHolder ID="phPhoneNumber" runat="server" /><asp:HyperLink ID="lnkAddPhoneNumber" runat="server" Text="Add" CssClass="aDialog" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Websites">
            <ItemTemplate><asp:PlaceHolder ID="phWebsite" runat="server" /><asp:HyperLink ID="lnkAddWebsite" runat="server" Text="Add" CssClass="aDialog" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate><asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveContact" CausesValidation="false" /></ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
