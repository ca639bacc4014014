<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AssociationControl" %>
<table class="form">
    <tr><td>Content Type</td><td><asp:DropDownList ID="ddlAssociatedContentType" runat="server" />
        <asp:RequiredFieldValidator ID="rfvAssociatedContentType" runat="server" ControlToValidate="ddlAssociatedContentType" ErrorMessage="Please select a content type." Display="Dynamic" ValidationGroup="association" /></td></tr>
    <tr><td>Content Id</td><td><asp:TextBox ID="txtAssociatedContentId" runat="server" />
        <asp:RequiredFieldValidator ID="rfvAssociatedContentId" runat="server" ControlToValidate="txtAssociatedContentId" ErrorMessage="Please enter a content id." Display="Dynamic" ValidationGroup="association" /></td></tr>
    <tr><td>Sort Order</td><td><asp:TextBox ID="sortOrderInput" runat="server" />
        <asp:RequiredFieldValidator ID="sortOrderRequiredValidator" runat="server" ControlToValidate="sortOrderInput" ErrorMessage="Please enter a sort order." Display="Dynamic" ValidationGroup="association" /></td></tr>
</table>
<asp:Button ID="btnAssociate" runat="server" Text="Associate" OnClick="btnAssociate_Click" ValidationGroup="association" />
<asp:GridView ID="gvAssociation" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No associations."
    OnRowCommand="gvAssociation_RowCommand" OnRowDataBound="gvAssociation_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Type Id"><ItemTemplate><asp:Label ID="lblContentTypeId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Label ID="lblContentType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblContentId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblAssociatedContentName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Site Id"><ItemTemplate><asp:Label ID="lblSiteId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Site"><ItemTemplate><asp:Label ID="lblSiteName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="SortOrder" HeaderText="Sort Order" />
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lnkSetting" runat="server" Text="Settings" CssClass="aDialog" />
                <asp:LinkButton ID="editButton" runat="server" Text="Edit" CommandName="EditAssociation" CausesValidation="false" />
                <asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveAssociation" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
