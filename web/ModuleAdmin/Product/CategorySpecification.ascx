<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.CategorySpecification" %>
<p><asp:Button ID="btnAddCategoryRelatedSpecificationTop" runat="server" Text="Save Specifications" OnClick="btnAddCategoryRelatedSpecification_Click" /></p>
<asp:GridView ID="gvCategoryRelatedSpecification" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="The product's categories have no specification types."
    OnRowDataBound="gvCategoryRelatedSpecification_RowDataBound" OnRowCommand="gvCategoryRelatedSpecification_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Type Id"><ItemTemplate><asp:Literal ID="ltlSpecificationTypeId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Specification Type"><ItemTemplate><asp:Literal ID="ltlSpecificationType" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Value">
            <ItemTemplate>
                <asp:TextBox ID="txtSpecificationValue" runat="server" />
                <asp:HiddenField ID="hdnSpecificationTypeId" runat="server" />
                <asp:HiddenField ID="hdnCategorySpecificationId" runat="server" />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Vertical Matrix"><ItemTemplate><asp:CheckBox ID="chkShowInVerticalMatrix" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Compare Page"><ItemTemplate><asp:CheckBox ID="chkShowInComparePage" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Product Detail"><ItemTemplate><asp:CheckBox ID="chkShowInProductDetail" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="lbtnEditSpecification" runat="server" Text="Edit" CommandName="editSpecification" CausesValidation="false" />
                <asp:LinkButton ID="lbtnRemoveSpecification" runat="server" Text="Remove" CommandName="RemoveSpecification" CommandArgument='<%# Eval("Specification") == null ? "0" : Eval("Specification.Id") %>' CausesValidation="false" Visible='<%# Eval("Specification") != null %>' />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<p><asp:Button ID="btnAddCategoryRelatedSpecificationBottom" runat="server" Text="Save Specifications" OnClick="btnAddCategoryRelatedSpecification_Click" /></p>
