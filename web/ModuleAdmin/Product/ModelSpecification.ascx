<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ModelSpecification" %>
<asp:GridView ID="gvModelSpecification" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No specifications."
    OnRowDataBound="gvModelSpecification_RowDataBound" OnRowCommand="gvModelSpecification_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Specification Type"><ItemTemplate><asp:Literal ID="ltlSpecificationType" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Value"><ItemTemplate><asp:Literal ID="ltlSpecification" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="lbtnEditSpecification" runat="server" Text="Edit" CommandName="editSpecification" CausesValidation="false" />
                <asp:LinkButton ID="lbtnRemoveSpecification" runat="server" Text="Remove" CommandName="RemoveSpecification" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<table class="form">
    <tr><td><asp:Literal ID="ltlSpecificationTypeLabel" runat="server" Text="Specification Type" /></td><td><asp:DropDownList ID="ddlSpecificationType" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSpecificationType" runat="server" ControlToValidate="ddlSpecificationType" InitialValue="-100" ErrorMessage="Please select the specification type." Display="Dynamic" ValidationGroup="AddSpecification" /></td></tr>
    <tr><td><asp:Literal ID="ltlSpecificationLabel" runat="server" Text="Value" /></td><td><asp:TextBox ID="txtSpecification" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSpecificationValue" runat="server" ControlToValidate="txtSpecification" ErrorMessage="Please enter the value." Display="Dynamic" ValidationGroup="AddSpecification" /></td></tr>
    <tr><td><asp:Literal ID="ltlEnableSpecLable" runat="server" Text="Enabled" /></td><td><asp:CheckBox ID="chkSpecEnable" runat="server" Checked="true" /></td></tr>
</table>
<asp:Button ID="btnAddSpecification" runat="server" Text="Add Specification" OnClick="btnAddSpecification_Click" ValidationGroup="AddSpecification" />
<asp:HiddenField ID="hdnSelectedSpecification" runat="server" />
