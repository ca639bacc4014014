<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.SubHome.AddEditSubHome" %>
<%-- The category is chosen with the content picker: its name in the text box, its id in hdnCategoryId. --%>
<script type="text/javascript">
    $(function () {
        $('input.categoryPicker').contentPicker({ siteId: VP.SiteId, pageSize: 10, type: 'Category', showName: true, bindings: $('[id$=hdnCategoryId]') });
    });
</script>
<table class="form">
    <tr>
        <td><asp:Literal ID="ltlSubHomeTitle" runat="server" Text="Title:" /></td>
        <td>
            <asp:TextBox ID="txtSubHomeTitle" runat="server" />
            <asp:RequiredFieldValidator ID="rfvSubHomeTitle" runat="server" ControlToValidate="txtSubHomeTitle" Display="Dynamic" ErrorMessage="Enter the title." />
            <asp:RegularExpressionValidator ID="revSubHomeTitle" runat="server" ControlToValidate="txtSubHomeTitle" Display="Dynamic"
                ValidationExpression="^[A-Za-z0-9_\-]+$" ErrorMessage="A title has letters, digits, _ and - only (it names the subhome's address)." />
        </td>
    </tr>
    <tr>
        <td><asp:Literal ID="ltlSubHomeName" runat="server" Text="Name:" /></td>
        <td>
            <asp:TextBox ID="txtSubHomeName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvSubHomeName" runat="server" ControlToValidate="txtSubHomeName" Display="Dynamic" ErrorMessage="Enter the name." />
        </td>
    </tr>
    <tr>
        <td><asp:Literal ID="ltlCategory" runat="server" Text="Category:" /></td>
        <td>
            <asp:TextBox ID="txtCategoryName" runat="server" CssClass="categoryPicker" />
            <asp:HiddenField ID="hdnCategoryId" runat="server" />
            <asp:RequiredFieldValidator ID="rfvCategoryName" runat="server" ControlToValidate="txtCategoryName" Display="Dynamic" ErrorMessage="Choose the category." />
        </td>
    </tr>
    <tr>
        <td><asp:Literal ID="ltlOrder" runat="server" Text="Order:" /></td>
        <td>
            <asp:TextBox ID="txtOrder" runat="server" Columns="4" />
            <asp:RequiredFieldValidator ID="rfvOrder" runat="server" ControlToValidate="txtOrder" Display="Dynamic" ErrorMessage="Enter the order." />
            <asp:CompareValidator ID="cvOrder" runat="server" ControlToValidate="txtOrder" Type="Integer" Operator="DataTypeCheck" Display="Dynamic" ErrorMessage="The order is a number." />
        </td>
    </tr>
    <tr>
        <td><asp:Label ID="lblEnableSubHome" runat="server" AssociatedControlID="chkSubHomeEnabled" Text="Enabled:" /></td>
        <td><asp:CheckBox ID="chkSubHomeEnabled" runat="server" /></td>
    </tr>
</table>
