<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.AddVendor" MasterPageFile="~/MasterPage.master" Title="Add Vendor" %>
<%@ Register TagPrefix="uc" TagName="Meds" Src="~/ModuleAdmin/MatrixElementDisplaySelector.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <asp:HiddenField ID="hdnContactId" runat="server" />
    <table class="form">
        <tr>
            <td>Name</td>
            <td><asp:TextBox ID="txtName" runat="server" Width="300" /> <asp:RequiredFieldValidator ID="rfvVendorName" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." Display="Dynamic" /></td>
        </tr>
        <tr>
            <td>E-mail</td>
            <td><asp:TextBox ID="txtEmail" runat="server" Width="300" /> <asp:CustomValidator ID="emailAddressValidator" runat="server" ControlToValidate="txtEmail" Display="Dynamic" /></td>
        </tr>
        <tr><td>Rank</td><td><asp:DropDownList ID="ddlRank" runat="server" /></td></tr>
        <tr><td>Address line 1</td><td><asp:TextBox ID="txtAddressLine1" runat="server" Width="300" /></td></tr>
        <tr><td>Address line 2</td><td><asp:TextBox ID="txtAddressLine2" runat="server" Width="300" /></td></tr>
        <tr><td>City</td><td><asp:TextBox ID="txtCity" runat="server" /></td></tr>
        <tr><td>State</td><td><asp:TextBox ID="txtState" runat="server" /></td></tr>
        <tr><td>Zip/Postal code</td><td><asp:TextBox ID="txtZipPostalCode" runat="server" /></td></tr>
        <tr><td>Country</td><td><asp:DropDownList ID="ddlCountry" runat="server" /></td></tr>
        <tr><td>Status</td><td><asp:HyperLink ID="lnkEnableDisableVendor" runat="server" CssClass="aDialog" /></td></tr>
        <tr>
            <td>Phone numbers</td>
            <td id="PhoneDetails" runat="server">
                <asp:ListBox ID="lstPhone" runat="server" Rows="4" Width="200" />
                <asp:TextBox ID="txtPhone" runat="server" />
                <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" CausesValidation="false" />
                <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" CausesValidation="false" />
                <input type="hidden" id="hdnPhone" runat="server" />
                <input type="hidden" id="hdnRemovePhoneNumbers" runat="server" />
            </td>
        </tr>
        <tr>
            <td>Website</td>
            <td>
                Display name <asp:TextBox ID="txtUrlDisplayName" runat="server" />
                URL <asp:TextBox ID="txtUrl" runat="server" Width="300" />
                <asp:RegularExpressionValidator ID="revWebsite" runat="server" ControlToValidate="txtUrl" ValidationExpression="^https?://.+$" ErrorMessage="Please enter a valid URL." Display="Dynamic" />
            </td>
        </tr>
        <tr id="fixedUrlRow" runat="server">
            <td>Fixed URL</td>
            <td>
                <asp:TextBox ID="txtFixedUrl" runat="server" Width="300" />
                <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ErrorMessage="Please enter a fixed URL." Display="Dynamic" />
                <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ValidationExpression="^((?:\/[a-zA-Z0-9]+(?:_[a-zA-Z0-9]+)*(?:\-[a-zA-Z0-9]+)*)+)/$" ErrorMessage="Fixed url is not in correct format." Display="Dynamic" />
            </td>
        </tr>
        <tr>
            <td>Image</td>
            <td>
                <asp:CheckBox ID="chkHasImage" runat="server" Text="Has image" />
                <asp:Image ID="imgVendor" runat="server" Visible="false" />
                <asp:HiddenField ID="hdnHasImage" runat="server" />
                <asp:HiddenField ID="hdnImageName" runat="server" />
                <asp:FileUpload ID="fuVendorImage" runat="server" />
                <asp:CheckBox ID="chkResizeImage" runat="server" Text="Resize image" />
            </td>
        </tr>
        <tr>
            <td>Keywords</td>
            <td>
                <asp:ListBox ID="lstKeywords" runat="server" Rows="4" Width="200" />
                <asp:TextBox ID="txtKeywords" runat="server" />
                <asp:Button ID="btnAddKeyword" runat="server" Text="Add" OnClick="btnAddKeyword_Click" CausesValidation="false" />
                <asp:Button ID="btnRemoveKeyword" runat="server" Text="Remove" OnClick="btnRemoveKeyword_Click" CausesValidation="false" />
                <input type="hidden" id="hdnKeywords" runat="server" />
                <input type="hidden" id="hdnRemovedKeywords" runat="server" />
            </td>
        </tr>
    </table>
    <h3>Display</h3>
    <table class="form">
        <tr><td><asp:Literal ID="ltlShowImage" runat="server" Text="Show image" /></td><td><uc:Meds ID="medsImage" runat="server" /></td></tr>
        <tr><td><asp:Literal ID="ltlShowPrice" runat="server" Text="Show price" /></td><td><uc:Meds ID="medsPrice" runat="server" /></td></tr>
        <tr><td><asp:Literal ID="ltlShowRequestInformationLink" runat="server" Text="Show request information link" /></td><td><uc:Meds ID="medsShowRequestInformationLink" runat="server" /></td></tr>
        <tr><td><asp:Literal ID="ltlShowRequestInfo" runat="server" Text="Show popup information" /></td><td><uc:Meds ID="medsShowRequestInfo" runat="server" /></td></tr>
        <tr><td>Disable actions</td><td><uc:Meds ID="medsDisableAction" runat="server" /></td></tr>
        <tr>
            <td>Show in office setup</td>
            <td><asp:CheckBox ID="chkShowInOfficeSetup" runat="server" /><asp:HiddenField ID="hdnShowInOfficeSetupId" runat="server" /></td>
        </tr>
    </table>
    <h3>Specifications</h3>
    <asp:Label ID="lblMessage" runat="server" />
    <asp:GridView ID="gvSpecifications" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSpecifications_RowDataBound" OnRowDeleting="gvSpecifications_RowDeleting">
        <Columns>
            <asp:TemplateField HeaderText="Specification Type"><ItemTemplate><%# Eval("SpecificationType.SpecType") %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Specification"><ItemTemplate><%# Eval("Specification.SpecificationValue") %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Vertical Matrix"><ItemTemplate><asp:CheckBox ID="chkShowInVerticalMatrix" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Service Detail"><ItemTemplate><asp:CheckBox ID="chkShowInServiceDetail" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Vendor Detail"><ItemTemplate><asp:CheckBox ID="showInVendorDetail" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" /></ItemTemplate></asp:TemplateField>
            <asp:CommandField ShowDeleteButton="true" CausesValidation="false" />
        </Columns>
    </asp:GridView>
    <p><asp:HyperLink ID="lnkSpecificationType" runat="server" Text="Add Specification" CssClass="aDialog" /></p>
    <h3 id="divChildVendorsHeading" runat="server">Child Vendors</h3>
    <div id="divChildVendorsData" runat="server">
        Vendor id: <asp:TextBox ID="txtChildVendors" runat="server" />
        <asp:Button ID="btnAddChildVendors" runat="server" Text="Add" OnClick="btnAddChildVendors_Click" CausesValidation="false" />
        <asp:ListBox ID="lstChildVendors" runat="server" Rows="4" Width="200" />
        <input type="hidden" id="hdnRemovedChildVendors" runat="server" />
        <asp:Button ID="btnChildVendorsUp" runat="server" Text="Up" OnClick="btnChildVendorsUp_Click" CausesValidation="false" />
        <asp:Button ID="btnChildVendorsDown" runat="server" Text="Down" OnClick="btnChildVendorsDown_Click" CausesValidation="false" />
        <asp:Button ID="btnChildVendorsRemove" runat="server" Text="Remove" OnClick="btnChildVendorsRemove_Click" CausesValidation="false" />
    </div>
    <p><asp:HyperLink ID="lnkAssociate" runat="server" Text="Associations" CssClass="aDialog" /></p>
    <p>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancelVendor" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
    </p>
</asp:Content>
