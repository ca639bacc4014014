<%@ Page Language="C#" Inherits="EvlaRix.Platform.PublicUser.UserFieldsMapping" MasterPageFile="~/MasterPage.master" Title="User Field Mappings" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>User Field Mappings</h1>
    <p><asp:HyperLink ID="lnkAddMapping" runat="server" CssClass="aDialog" Text="Add mapping" /></p>
    <asp:GridView ID="gvFieldMapping" runat="server" AutoGenerateColumns="false" EmptyDataText="No mappings."
        OnRowDataBound="gvFieldMapping_RowDataBound" OnRowCommand="gvFieldMapping_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Literal ID="ltlId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Source field"><ItemTemplate><asp:Literal ID="ltlSourceField" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Destination field"><ItemTemplate><asp:Literal ID="ltlDestinationField" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Prerequisite field"><ItemTemplate><asp:Literal ID="ltlPrerequisiteField" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Prerequisite option"><ItemTemplate><asp:Literal ID="ltlPrerequisiteFieldOption" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkFieldOptionsMapping" runat="server" CssClass="aDialog" Text="Options mapping" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteMapping" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
