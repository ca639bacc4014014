<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductParameterDetail" %>
<%@ Register TagPrefix="uc" TagName="Selector" Src="~/ModuleAdmin/Product/MatrixElementDisplaySelector.ascx" %>
<table class="form">
    <tr><td><asp:Literal ID="ltlShowImage" runat="server" Text="Show Image" /></td><td><uc:Selector ID="medsImage" runat="server" Enabled="true" /></td></tr>
    <tr><td><asp:Literal ID="ltlShowPrice" runat="server" Text="Show Price" /></td><td><uc:Selector ID="medsPrice" runat="server" Enabled="true" /></td></tr>
    <tr><td><asp:Label ID="lblShowRequestInformationLink" runat="server" Text="Show Request Information Link" /></td><td><uc:Selector ID="medsRequestInformationLink" runat="server" Enabled="true" /></td></tr>
    <tr><td>Disable Actions</td><td><uc:Selector ID="medsDisableActionProduct" runat="server" Enabled="true" /></td></tr>
    <tr><td>Permanently Disabled</td><td><uc:Selector ID="medsPermanantlyDisabledProduct" runat="server" Enabled="true" /></td></tr>
    <tr><td>Start Date</td><td><asp:TextBox ID="startDate" runat="server" /></td></tr>
    <tr><td>End Date</td><td><asp:TextBox ID="endDate" runat="server" /></td></tr>
    <tr><td>Disabled Date</td><td><asp:TextBox ID="disabledDate" runat="server" /></td></tr>
</table>
