<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorSettingsTemplateControl" %>
<h3><asp:Label ID="lblTitle" runat="server" Text="Vendor Settings Templates" /></h3>
<p>
    <asp:Literal ID="ltlSettingsTemplateName" runat="server" Text="Name:" />
    <asp:TextBox ID="txtSettingsTemplateName" runat="server" />
    <asp:Button ID="btnApply" runat="server" Text="Filter" OnClick="btnApplyFilter_Click" CausesValidation="false" />
    <asp:Button ID="btnRestFilter" runat="server" Text="Reset" OnClick="btnRestFilter_Click" CausesValidation="false" />
</p>
<p><asp:HyperLink ID="lnkAddSettingsTemplate" runat="server" Text="Add Settings Template" CssClass="aDialog" /></p>
<asp:GridView ID="gvSetttingsTemplate" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSetttingsTemplate_RowDataBound" OnRowCommand="gvSetttingsTemplate_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblSettingsTemplateId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblSettingsTemplateName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Label ID="lblSortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Price Groups"><ItemTemplate><asp:PlaceHolder ID="phCurrencyLocation" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lnkCategory" runat="server" Text="Categories" CssClass="aDialog" />
                <asp:HyperLink ID="lnkCurrency" runat="server" Text="Price Group" CssClass="aDialog" />
                <asp:HyperLink ID="lnkLocalization" runat="server" Text="Locations" CssClass="aDialog" />
                <asp:HyperLink ID="lnkActionList" runat="server" Text="Actions" CssClass="aDialog" />
                <asp:HyperLink ID="lnkActionLocations" runat="server" Text="Action Locations" CssClass="aDialog" />
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteSettingsTemplate" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
