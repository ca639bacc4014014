<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorTopTenContent" %>
<table class="form">
    <tr><td>Content type</td><td><asp:DropDownList ID="contentTypeddl" runat="server" /></td></tr>
    <tr><td>Content id</td><td><asp:TextBox ID="contentIdText" runat="server" Width="80" /></td></tr>
    <tr>
        <td>Sort order</td>
        <td>
            <asp:TextBox ID="sortOrderText" runat="server" Width="60" />
            <asp:RequiredFieldValidator ID="vendorTopContentSortOrderRequired" runat="server" ControlToValidate="sortOrderText" ErrorMessage="Please enter a sort order." Display="Dynamic" />
            <asp:CompareValidator ID="vendorTopContentSortOrderNumberValidation" runat="server" ControlToValidate="sortOrderText" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Please enter a valid sort order." Display="Dynamic" />
        </td>
    </tr>
</table>
