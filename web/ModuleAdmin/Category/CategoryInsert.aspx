<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.CategoryAdmin" MasterPageFile="~/MasterPage.master" Title="Add/Edit Category" ValidateRequest="false" %>
<%@ Register TagPrefix="uc" TagName="Meds" Src="~/ModuleAdmin/MatrixElementDisplaySelector.ascx" %>
<%@ Register TagPrefix="uc" TagName="ContentMetadata" Src="~/Controls/ContentMetadataControl.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblCategoryDetails" runat="server" /></h1>
    <input type="hidden" id="hdnPossibleToSave" runat="server" />
    <table class="form">
        <tr>
            <td><asp:Label ID="lblCtname" runat="server" Text="Name" /></td>
            <td>
                <asp:TextBox ID="txtCategoryName" runat="server" />
                <asp:RequiredFieldValidator ID="rfvControl" runat="server" ControlToValidate="txtCategoryName" ErrorMessage="Please enter the category name." Display="Dynamic" />
            </td>
        </tr>
        <tr><td>Type</td><td><asp:DropDownList ID="ddlType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlType_SelectedIndexChanged" /></td></tr>
        <tr><td>Matrix Type</td><td><asp:DropDownList ID="ddlMatrixType" runat="server" /></td></tr>
        <tr><td>Short Name</td><td><asp:TextBox ID="txtShortName" runat="server" /></td></tr>
        <tr id="displayNameRow" runat="server"><td>Display Name</td><td><asp:TextBox ID="txtDisplayName" runat="server" /></td></tr>
        <tr id="DisplayCategoryRow" runat="server">
            <td>Display in digest view</td>
            <td><asp:RadioButtonList ID="rblIsDisplayed" runat="server" RepeatDirection="Horizontal"><asp:ListItem Text="Yes" Selected="True" /><asp:ListItem Text="No" /></asp:RadioButtonList></td>
        </tr>
        <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="4" /></td></tr>
        <tr><td><asp:Label ID="lblSpec" runat="server" Text="Specification" /></td><td><asp:TextBox ID="txtSpecification" runat="server" /></td></tr>
        <tr id="urlRow" runat="server">
            <td>Fixed URL</td>
            <td>
                <asp:TextBox ID="txtUrl" runat="server" Width="400" />
                <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtUrl" ErrorMessage="Please enter the fixed URL." Display="Dynamic" />
                <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtUrl" ValidationExpression="^(/[a-zA-Z0-9_-]+)+/$" ErrorMessage="Fixed URL is not in correct format." Display="Dynamic" />
            </td>
        </tr>
        <tr><td>Product count</td><td><uc:Meds ID="medsProductCount" runat="server" /></td></tr>
        <tr><td>Matrix B</td><td><asp:CheckBox ID="chkMatrixB" runat="server" /></td></tr>
        <tr><td>Enabled</td><td><asp:CheckBox ID="chkEnabled" runat="server" /></td></tr>
        <tr><td>Metadata</td><td><uc:ContentMetadata ID="cmcCategoryMetadata" runat="server" /></td></tr>
        <tr id="cloneRow" runat="server">
            <td>Clone</td>
            <td><asp:HyperLink ID="lnkClone" runat="server" Text="Clone a category" CssClass="aDialog" /><asp:HiddenField ID="hdnCloneCategoryId" runat="server" /></td>
        </tr>
        <tr id="SpecificationHeaderRow" runat="server"><td colspan="2"><h3>Specifications</h3></td></tr>
        <tr id="SpecificationRow" runat="server">
            <td colspan="2">
                <div id="divSpecType" runat="server">
                    <asp:GridView ID="gvSpecTypeList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSpecTypeList_RowDataBound" OnRowDeleting="gvSpecTypeList_RowDeleting">
                        <Columns>
                            <asp:BoundField HeaderText="Specification Type" DataField="SpecificationType.SpecType" />
                            <asp:BoundField HeaderText="Sort Order" DataField="CategorySpecificationType.SortOrder" />
                            <asp:TemplateField HeaderText="Length"><ItemTemplate><asp:Label ID="lblSpecificationLength" runat="server" /></ItemTemplate></asp:TemplateField>
                            <asp:TemplateField>
                                <ItemTemplate>
                                    <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="Delete" CausesValidation="false" />
                                </ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                    <asp:HyperLink ID="lnkAddSpecType" runat="server" Text="Add Specification Type" CssClass="aDialog" />
                    <asp:HyperLink ID="lnkAddNewSpecType" runat="server" Text="New Specification Type" CssClass="aDialog" />
                </div>
            </td>
        </tr>
        <tr id="MatrixConfigHeaderRow" runat="server"><td colspan="2"><h3>Matrix</h3></td></tr>
        <tr id="MatrixConfigRow" runat="server">
            <td colspan="2">
                <asp:Panel ID="pnlMatrixElementDisplay" runat="server">
            <table class="form">
                <tr><td>Specification length</td><td><asp:RadioButton ID="rdbInheritSpecLength" runat="server" GroupName="txtSpecLength" Text="Inherit" /> <asp:RadioButton ID="rdbSpecifySpecLength" runat="server" GroupName="txtSpecLength" Text="Specify" /> <asp:TextBox ID="txtSpecLength" runat="server" /><asp:CompareValidator ID="cvSpecLength" runat="server" ControlToValidate="txtSpecLength" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /><input type="hidden" id="hdnMatrixSpecificationLengthId" runat="server" /><asp:CustomValidator ID="cmvSpecLength" runat="server" OnServerValidate="cmvSpecLength_ServerValidate" ErrorMessage="Please enter a value." Display="Dynamic" /></td></tr>
                <tr><td>Request button text</td><td><asp:RadioButton ID="rdbInheritButtonText" runat="server" GroupName="txtButtonText" Text="Inherit" /> <asp:RadioButton ID="rdbSpecifyButtonText" runat="server" GroupName="txtButtonText" Text="Specify" /> <asp:TextBox ID="txtButtonText" runat="server" /><input type="hidden" id="hdnButtonTextId" runat="server" /><asp:CustomValidator ID="cmvButtonText" runat="server" OnServerValidate="cmvButtonText_ServerValidate" ErrorMessage="Please enter a value." Display="Dynamic" /></td></tr>
                <tr><td>Request all button text</td><td><asp:RadioButton ID="rdbInheritAllButtonText" runat="server" GroupName="txtAllButtonText" Text="Inherit" /> <asp:RadioButton ID="rdbSpecifyAllButtonText" runat="server" GroupName="txtAllButtonText" Text="Specify" /> <asp:TextBox ID="txtAllButtonText" runat="server" /><input type="hidden" id="hdnAllButtonTextId" runat="server" /><asp:CustomValidator ID="cmvAllButtonText" runat="server" OnServerValidate="cmvAllButtonText_ServerValidate" ErrorMessage="Please enter a value." Display="Dynamic" /></td></tr>
                <tr><td>Selected items message</td><td><asp:RadioButton ID="rdbInheritSelectedInfo" runat="server" GroupName="txtSelectedInfoText" Text="Inherit" /> <asp:RadioButton ID="rdbSpecifySelectedInfo" runat="server" GroupName="txtSelectedInfoText" Text="Specify" /> <asp:TextBox ID="txtSelectedInfoText" runat="server" /><input type="hidden" id="hdnSelectedInfoId" runat="server" /><asp:CustomValidator ID="cmvSelectedInfo" runat="server" OnServerValidate="cmvSelectedInfo_ServerValidate" ErrorMessage="Please enter a value." Display="Dynamic" /></td></tr>
                <tr><td>Products per page</td><td><asp:TextBox ID="txtNoOfRows" runat="server" /><asp:CompareValidator ID="cvNoOfRows" runat="server" ControlToValidate="txtNoOfRows" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /><input type="hidden" id="hdnNoOfRowsId" runat="server" /></td></tr>
                <tr><td>Vendor profile</td><td><uc:Meds ID="medsVendorProfile" runat="server" /></td></tr>
                <tr><td>Direct click through</td><td><asp:DropDownList ID="ddlDirectClickThrough" runat="server"><asp:ListItem Value="False" Text="No" /><asp:ListItem Value="True" Text="Yes" /></asp:DropDownList><asp:HiddenField ID="hdnDirectClickThroughId" runat="server" /></td></tr>
                <tr><td>Related product images</td><td><uc:Meds ID="medsDisplayRelatedProductImages" runat="server" /></td></tr>
                <tr><td><asp:Literal ID="ltlImage" runat="server" Text="Image" /></td><td><uc:Meds ID="medsImage" runat="server" /></td></tr>
                <tr><td><asp:Literal ID="ltlManufacturer" runat="server" Text="Manufacturer" /></td><td><uc:Meds ID="medsManufacturer" runat="server" /></td></tr>
                <tr><td><asp:Literal ID="ltlDistributor" runat="server" Text="Distributor" /></td><td><uc:Meds ID="medsDistributor" runat="server" /></td></tr>
                <tr><td><asp:Literal ID="ltlSpecification" runat="server" Text="Specification" /></td><td><uc:Meds ID="medsSpecification" runat="server" /></td></tr>
                <tr><td><asp:Literal ID="ltlPrice" runat="server" Text="Price" /></td><td><uc:Meds ID="medsPrice" runat="server" /></td></tr>
                <tr><td><asp:Literal ID="ltlLinkToItemDetail" runat="server" Text="Link to item detail" /></td><td><uc:Meds ID="medsLinkToItemDetail" runat="server" /></td></tr>
                <tr><td><asp:Literal ID="ltlContentAssociation" runat="server" Text="Content association" /></td><td><uc:Meds ID="medsContentAssociation" runat="server" /></td></tr>
                <tr><td><asp:Literal ID="ltlLinkToVendorProductPage" runat="server" Text="Link to vendor product page" /></td><td><uc:Meds ID="medsLinkToVendorProductPage" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblShowReqInfoForAll" runat="server" Text="Request info for all" /></td><td><uc:Meds ID="medsShowRequestInfoForAll" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblShowHorizontalReqInfoForAll" runat="server" Text="Horizontal request info for all" /></td><td><uc:Meds ID="medsShowHorizontalRequestInfoForAll" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblShowMatrixImage" runat="server" Text="Vertical matrix image" /></td><td><uc:Meds ID="medsShowVerticalMatrixImage" runat="server" /></td></tr>
                <tr><td>Column based matrix</td><td><asp:CheckBox ID="chkColumnBasedMatrix" runat="server" /><asp:HiddenField ID="hdnColumnBasedMatrix" runat="server" /></td></tr>
                <tr><td>Category level leads</td><td><asp:CheckBox ID="chkCategoryLevelLeads" runat="server" /><asp:HiddenField ID="hdnCategoryLevelLeads" runat="server" /></td></tr>
            </table>
                </asp:Panel>
            </td>
        </tr>
    </table>
    <p>
        <asp:Button ID="btnInsertCategory" runat="server" Text="Save" OnClick="btnInsertCategory_Click" />
        <asp:Button ID="btnMakeSearchCategory" runat="server" Text="Make Search Category" OnClick="btnMakeSearchCategory_Click" />
        <asp:HyperLink ID="lnkAssociate" runat="server" Text="Associate Content" CssClass="aDialog" />
        <asp:Button ID="btnCancelCategory" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
    </p>
</asp:Content>
