<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AssociationControl" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<table class="form">
    <tr>
        <td>Content Type</td>
        <td>
            <asp:DropDownList ID="ddlAssociatedContentType" runat="server" />
            <asp:RequiredFieldValidator ID="rfvAssociatedContentType" runat="server" ControlToValidate="ddlAssociatedContentType" ValidationGroup="Association" ErrorMessage="Please select a content type." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Content Id</td>
        <td>
            <asp:TextBox ID="txtAssociatedContentId" runat="server" />
            <asp:RequiredFieldValidator ID="rfvAssociatedContentId" runat="server" ControlToValidate="txtAssociatedContentId" ValidationGroup="Association" ErrorMessage="Please enter a content id." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Sort Order</td>
        <td>
            <asp:TextBox ID="sortOrderInput" runat="server" />
            <asp:RequiredFieldValidator ID="sortOrderValidator" runat="server" ControlToValidate="sortOrderInput" ValidationGroup="Association" ErrorMessage="Please enter a sort order." Display="Dynamic" />
        </td>
    </tr>
</table>
<asp:Button ID="btnAssociate" runat="server" Text="Associate" ValidationGroup="Association" OnClick="btnAssociate_Click" />
<asp:GridView ID="gvAssociation" runat="server" AutoGenerateColumns="false" CssClass="grid" PagerSettings-Visible="false"
    OnRowDataBound="gvAssociation_RowDataBound" OnRowCommand="gvAssociation_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Content Type"><ItemTemplate><asp:Label ID="lblAssociatedContentType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Content Id"><ItemTemplate><asp:Label ID="lblAssociatedContentId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblAssociatedContentName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Site Id"><ItemTemplate><asp:Label ID="lblSiteId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Site"><ItemTemplate><asp:Label ID="lblSiteName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:BoundField HeaderText="Sort Order" DataField="SortOrder" />
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="editButton" runat="server" Text="Edit" CommandName="EditAssociation" />
                <asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveAssociation" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="pgrContentToContent" runat="server" OnPageIndexClickEvent="pgrContentToContent_PageIndexClick" />
