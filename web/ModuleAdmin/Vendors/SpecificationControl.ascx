<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.SpecificationControl" %>
<table class="form">
    <tr>
        <td>Specification type</td>
        <td>
            <asp:TextBox ID="txtSpecificationType" runat="server" /> Id: <asp:TextBox ID="txtSpecificationTypeId" runat="server" Width="60" />
            <asp:RequiredFieldValidator ID="rfvSpecificationTypeId" runat="server" ControlToValidate="txtSpecificationTypeId" ValidationGroup="Specification" ErrorMessage="Please enter a specification type id." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Specification</td>
        <td>
            <asp:TextBox ID="txtSpecification" runat="server" Width="400" />
            <asp:RequiredFieldValidator ID="rfvSpecification" runat="server" ControlToValidate="txtSpecification" ValidationGroup="Specification" ErrorMessage="Please enter a specification." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td><asp:Literal ID="ltlDisplayOptions" runat="server" Text="Show in" /></td>
        <td>
            <asp:CheckBox ID="chkShowInVerticalMatrix" runat="server" Text="Vertical matrix" />
            <asp:CheckBox ID="chkShowInServiceDetail" runat="server" Text="Service detail" />
            <asp:CheckBox ID="showInVendorDetailSpec" runat="server" Text="Vendor detail" />
        </td>
    </tr>
</table>
<asp:Button ID="btnAddSpecification" runat="server" Text="Add Specification" OnClick="btnAddSpecification_Click" ValidationGroup="Specification" />
<asp:GridView ID="gvSpecification" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSpecification_RowDataBound" OnRowCommand="gvSpecification_RowCommand"
    OnRowEditing="gvSpecification_RowEditing" OnRowCancelingEdit="gvSpecification_RowCancelingEdit" OnRowUpdating="gvSpecification_RowUpdating">
    <Columns>
        <asp:TemplateField HeaderText="Specification Type"><ItemTemplate><asp:Label ID="lblSpecificationTypeName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Specification">
            <ItemTemplate><%# Eval("SpecificationValue") %></ItemTemplate>
            <EditItemTemplate><asp:TextBox ID="txtVendorSpecification" runat="server" Text='<%# Eval("SpecificationValue") %>' /></EditItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Vertical Matrix">
            <ItemTemplate><asp:CheckBox ID="chkShowInVerticalMatrix" runat="server" Enabled="false" /></ItemTemplate>
            <EditItemTemplate><asp:CheckBox ID="chkShowInVerticalMatrix" runat="server" /></EditItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Service Detail">
            <ItemTemplate><asp:CheckBox ID="chkShowInServiceDetail" runat="server" Enabled="false" /></ItemTemplate>
            <EditItemTemplate><asp:CheckBox ID="chkShowInServiceDetail" runat="server" /></EditItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Vendor Detail">
            <ItemTemplate><asp:CheckBox ID="showInVendorDetail" runat="server" Enabled="false" /></ItemTemplate>
            <EditItemTemplate><asp:CheckBox ID="showInVendorDetail" runat="server" /></EditItemTemplate>
        </asp:TemplateField>
        <asp:CommandField ShowEditButton="true" CausesValidation="false" />
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveSpecification" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
