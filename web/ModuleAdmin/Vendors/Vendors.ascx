<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.Vendors" %>
<table class="form">
    <tr>
        <td><asp:Label ID="lblSpecificationTypeName" runat="server" Text="Specification type" /></td>
        <td>
            <asp:DropDownList ID="ddlSpecificationType" runat="server" DataTextField="SpecType" DataValueField="Id" />
            <asp:CustomValidator ID="cvSpecType" runat="server" ControlToValidate="ddlSpecificationType" Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td><asp:Label ID="lblSpecification" runat="server" Text="Specification" /></td>
        <td>
            <asp:TextBox ID="txtSpecification" runat="server" TextMode="MultiLine" Rows="3" Columns="50" />
            <asp:RequiredFieldValidator ID="rvSpecification" runat="server" ControlToValidate="txtSpecification" ErrorMessage="Please enter a specification." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td><asp:Literal ID="ltlDisplayOptions" runat="server" Text="Show in" /></td>
        <td>
            <asp:CheckBox ID="chkShowInVerticalMatrix" runat="server" Text="Vertical matrix" />
            <asp:CheckBox ID="chkShowInServiceDetail" runat="server" Text="Service detail" />
            <asp:CheckBox ID="showInVendorDetail" runat="server" Text="Vendor detail" />
        </td>
    </tr>
</table>
<asp:HiddenField ID="hdnEditSpecificationId" runat="server" />
<asp:HiddenField ID="hdnEditSpecificationTypeId" runat="server" />
