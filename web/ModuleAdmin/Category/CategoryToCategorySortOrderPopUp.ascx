<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.CategoryToCategorySortOrder" %>
<p>
    Sort order:
    <asp:TextBox ID="sortOrder" runat="server" />
    <asp:RequiredFieldValidator ID="sortOrderNullValidator" runat="server" ControlToValidate="sortOrder" ErrorMessage="Please enter a sort order." Display="Dynamic" />
    <asp:CompareValidator ID="sortOrderValidator" runat="server" ControlToValidate="sortOrder" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Sort order must be a number." Display="Dynamic" />
</p>
