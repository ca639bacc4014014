<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.AssociationControl" %>
<table class="form">
    <tr>
        <td>Content type</td>
        <td>
            <asp:DropDownList ID="ddlAssociatedContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAssociatedContentType_SelectedIndexChanged" />
            <asp:RequiredFieldValidator ID="rfvAssociatedContentType" runat="server" ControlToValidate="ddlAssociatedContentType" ValidationGroup="Association" ErrorMessage="Please select a content type." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Content id</td>
        <td>
            <asp:TextBox ID="txtAssociatedContentId" runat="server" Width="80" />
            <asp:RequiredFieldValidator ID="rfvAssociatedContentId" runat="server" ControlToValidate="txtAssociatedContentId" ValidationGroup="Association" ErrorMessage="Please enter a content id." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Sort order</td>
        <td>
            <asp:TextBox ID="sortOrderInput" runat="server" Width="60" />
            <asp:RequiredFieldValidator ID="sortOrderValidator" runat="server" ControlToValidate="sortOrderInput" ValidationGroup="Association" ErrorMessage="Please enter a sort order." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td><asp:Label ID="lblAssociateAllProducts" runat="server" Text="Associate all the vendor's products" /></td>
        <td><asp:CheckBox ID="chkAssociateAllProducts" runat="server" /></td>
    </tr>
</table>
<asp:Button ID="btnAssociate" runat="server" Text="Associate" OnClick="btnAssociate_Click" ValidationGroup="Association" />
<asp:GridView ID="gvAssociation" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvAssociation_RowDataBound" OnRowCommand="gvAssociation_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Content Type"><ItemTemplate><asp:Label ID="lblContentType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Content Id"><ItemTemplate><asp:Label ID="lblContentId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblAssociatedContentName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Site Id"><ItemTemplate><asp:Label ID="lblSiteId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Site"><ItemTemplate><asp:Label ID="lblSiteName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Label ID="sortOrderLabel" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="editButton" runat="server" Text="Edit" CommandName="EditAssociation" CausesValidation="false" />
                <asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveAssociation" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
