<%@ Control Language="C#" Inherits="EvlaRix.Platform.PublicUser.UserFieldOptionsMapping" %>
<p>
    <asp:DropDownList ID="ddlSourceOptions" runat="server" />
    <asp:RequiredFieldValidator ID="rfvSourceOptions" runat="server" ControlToValidate="ddlSourceOptions" ErrorMessage="Choose a source option." Display="Dynamic" ValidationGroup="optionMapping" />
    maps to
    <asp:DropDownList ID="ddlDestinationOptions" runat="server" />
    <asp:RequiredFieldValidator ID="rfvDestinationOptions" runat="server" ControlToValidate="ddlDestinationOptions" ErrorMessage="Choose a destination option." Display="Dynamic" ValidationGroup="optionMapping" />
    <asp:Button ID="btnAddFieldOptionMapping" runat="server" Text="Add" OnClick="btnAddFieldOptionMapping_Click" ValidationGroup="optionMapping" />
</p>
<asp:GridView ID="gvFieldOptionMapping" runat="server" AutoGenerateColumns="false" EmptyDataText="No option mappings."
    OnRowDataBound="gvFieldOptionMapping_RowDataBound" OnRowCommand="gvFieldOptionMapping_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Source option"><ItemTemplate><asp:Literal ID="ltlSourceFieldOption" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Destination option"><ItemTemplate><asp:Literal ID="ltlDestinationFieldOption" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteMapping" Text="Delete" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
