<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorProductCategoryAssociation" %>
<table class="form">
    <tr>
        <td>Category id</td>
        <td>
            <asp:TextBox ID="associatedCategoryId" runat="server" Width="80" />
            <asp:RequiredFieldValidator ID="associatedCategoryIdValidator" runat="server" ControlToValidate="associatedCategoryId" ErrorMessage="Please enter a category id." Display="Dynamic" />
            <asp:CompareValidator ID="associatedCategoryIdCompareValidator" runat="server" ControlToValidate="associatedCategoryId" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a valid category id." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Sort order</td>
        <td>
            <asp:TextBox ID="sortOrderInput" runat="server" Width="60" />
            <asp:RequiredFieldValidator ID="sortOrderValidator" runat="server" ControlToValidate="sortOrderInput" ErrorMessage="Please enter a sort order." Display="Dynamic" />
            <asp:CompareValidator ID="sortOrderCompareValidator" runat="server" ControlToValidate="sortOrderInput" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a valid sort order." Display="Dynamic" />
        </td>
    </tr>
</table>
