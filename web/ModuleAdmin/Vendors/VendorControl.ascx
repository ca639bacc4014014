<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorControl" %>
<table class="form">
    <tr>
        <td><asp:Label ID="lblVendorIdText" runat="server" Text="Vendor Id" /></td>
        <td><asp:Label ID="lblVendorId" runat="server" /></td>
    </tr>
    <tr>
        <td>Name</td>
        <td>
            <asp:TextBox ID="txtName" runat="server" Width="300" />
            <asp:RequiredFieldValidator ID="rfvVendorName" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Internal Name</td>
        <td><asp:TextBox ID="txtInternalName" runat="server" Width="300" /></td>
    </tr>
    <tr>
        <td>Rank</td>
        <td>
            <asp:DropDownList ID="ddlRank" runat="server" />
            <asp:RequiredFieldValidator ID="rfvRank" runat="server" ControlToValidate="ddlRank" ErrorMessage="Please select a rank." Display="Dynamic" />
        </td>
    </tr>
    <tr id="trNewVendor" runat="server">
        <td>Enabled</td>
        <td><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></td>
    </tr>
    <tr id="trExistingVendor" runat="server">
        <td>Status</td>
        <td><asp:HyperLink ID="lnkEnableDisableVendor" runat="server" CssClass="aDialog" /></td>
    </tr>
    <tr>
        <td>Image</td>
        <td>
            <asp:CheckBox ID="chkHasImage" runat="server" Text="Has image" />
            <asp:Image ID="imgVendor" runat="server" />
            <asp:FileUpload ID="fuVendorImage" runat="server" />
            <asp:CheckBox ID="chkResizeImage" runat="server" Text="Resize image" />
        </td>
    </tr>
    <tr>
        <td>Keywords</td>
        <td>
            <asp:ListBox ID="lstKeywords" runat="server" Rows="5" Width="300" />
            <asp:TextBox ID="txtKeywords" runat="server" />
            <asp:Button ID="btnAddKeyword" runat="server" Text="Add" OnClick="btnAddKeyword_Click" CausesValidation="false" />
            <asp:Button ID="btnRemoveKeyword" runat="server" Text="Remove" OnClick="btnRemoveKeyword_Click" CausesValidation="false" />
            <input type="hidden" id="hdnKeywords" runat="server" />
            <input type="hidden" id="hdnRemovedKeywords" runat="server" />
        </td>
    </tr>
    <tr>
        <td>Description</td>
        <td><asp:TextBox ID="descriptionTextBox" runat="server" TextMode="MultiLine" Rows="5" Columns="60" /></td>
    </tr>
</table>
