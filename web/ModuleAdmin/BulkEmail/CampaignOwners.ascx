<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignOwners" %>
<p>Site <asp:DropDownList ID="ddlSites" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSites_SelectedIndexChange" />
    User <asp:DropDownList ID="ddlUsers" runat="server" />
    <asp:Button ID="btnAddOwner" runat="server" Text="Add owner" CausesValidation="false" OnClick="btnAddOwner_Click" /></p>
<asp:GridView ID="gvOwner" runat="server" AutoGenerateColumns="false" EmptyDataText="No owners." OnRowDataBound="gvOwner_RowDataBound" OnRowCommand="gvOwner_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Owner"><ItemTemplate><asp:Literal ID="ltlName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteOwner" CausesValidation="false" Text="Remove" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
