<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Content.AssociateContentToContent" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<p><asp:Label ID="lblHeader" runat="server" Text="Libraries and subscriptions of the product" Visible="false" /></p>
<table class="form">
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="ddlAssociatedContentType" Text="Content type" /></td>
        <td><asp:DropDownList ID="ddlAssociatedContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAssociatedContentType_SelectedIndexChanged" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtAssociatedContentId" Text="Content id" /></td>
        <td><asp:TextBox ID="txtAssociatedContentId" runat="server" Width="80" /><input type="hidden" id="hdnAssociatedSiteId" /></td>
    </tr>
    <tr id="trAssociateVendor" runat="server">
        <td></td>
        <td><asp:CheckBox ID="chkAssociateVendors" runat="server" Text="Associate the product's vendors" /></td>
    </tr>
    <tr id="trAssociateProductCategories" runat="server">
        <td></td>
        <td><asp:CheckBox ID="ProductCategories" runat="server" Text="Associate the product's categories" /></td>
    </tr>
    <tr id="trTwoWayAssociation" runat="server">
        <td></td>
        <td><asp:CheckBox ID="chkTwoWayAssociation" runat="server" Text="Two-way association" /></td>
    </tr>
</table>
<asp:HiddenField ID="sortOrderHdn" runat="server" Value="0" />
<p><asp:Button ID="btnAssociate" runat="server" Text="Associate" OnClick="btnAssociate_Click" /></p>
<asp:Label ID="lblInformation" runat="server" />
<asp:GridView ID="gvContentAssociation" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvContentAssociation_RowDataBound"
    OnRowCommand="gvContentAssociation_RowCommand">
    <Columns>
        <asp:BoundField DataField="ContentType" HeaderText="Content type" />
        <asp:TemplateField HeaderText="Content id"><ItemTemplate><asp:Label ID="lblContentId" runat="server" Text='<%# Eval("ContentId") %>' /></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="AssociatedContentType" HeaderText="Associated type" />
        <asp:BoundField DataField="AssociatedContentId" HeaderText="Associated id" />
        <asp:TemplateField HeaderText="Associated content"><ItemTemplate><asp:Label ID="lblAssociatedContentName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Associated site"><ItemTemplate><asp:Label ID="lblAssociatedSite" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="SortOrder" HeaderText="Sort order" />
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="editButton" runat="server" Text="Edit" CommandName="EditContentToContent" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteContentToContent"
                    OnClientClick="if (!confirm('Delete this association?')) return false;" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="pgrContentToContent" runat="server" OnPageIndexClickEvent="pgrContentToContent_PageIndexClick" />
