<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ModelDetail" %>
<div id="divModel" runat="server">
<p><asp:HyperLink ID="lnkAddModel" runat="server" Text="Add Model" CssClass="aDialog" /></p>
<asp:GridView ID="gvModels" runat="server" EnableViewState="false" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No models."
    OnRowDataBound="gvModels_RowDataBound" OnRowDeleting="gvModels_RowDeleting" OnPageIndexChanging="gvModels_PageIndexChanging"
    OnPageIndexChanged="gvModels_PageIndexChanged" OnRowCommand="gvModels_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><%# Eval("Model.Id") %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Model"><ItemTemplate><%# Server.HtmlEncode((string)Eval("Model.Name")) %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Catalog Number"><ItemTemplate><%# Server.HtmlEncode((string)Eval("Model.CatalogNumber")) %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Order"><ItemTemplate><%# Eval("Model.DisplayOrder") %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><%# (bool)Eval("Model.Enabled") ? "Yes" : "No" %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="lbtnMoveUp" runat="server" Text="Up" CommandName="MoveUpButton" CommandArgument='<%# Container.DataItemIndex %>' CausesValidation="false" />
                <asp:LinkButton ID="lbtnMoveDown" runat="server" Text="Down" CommandName="MoveDownButton" CommandArgument='<%# Container.DataItemIndex %>' CausesValidation="false" />
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:HyperLink ID="lnkModelSpecification" runat="server" Text="Specifications" CssClass="aDialog" />
                <asp:HyperLink ID="lnkLeadForm" runat="server" Text="Lead Forms" />
                <asp:HyperLink ID="lnkClickThrough" runat="server" Text="Clickthrough" CssClass="aDialog" />
                <asp:HyperLink ID="lnkActionList" runat="server" Text="Actions" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnDelete" runat="server" Text="Remove" CommandName="Delete" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
</div>
