<%@ Page Language="C#" Inherits="EvlaRix.Platform.Region.RegionEditor" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Region</h1>
    <table>
        <tr><td>Name</td><td>
            <asp:TextBox ID="txtRegionName" runat="server" MaxLength="100" />
            <asp:RequiredFieldValidator ID="rfvRegionName" runat="server" ControlToValidate="txtRegionName" ErrorMessage="Name required." Display="Dynamic" />
            <asp:RegularExpressionValidator ID="revRegionName" runat="server" ControlToValidate="txtRegionName" ValidationExpression="^.{1,100}$"
                ErrorMessage="At most 100 characters." Display="Dynamic" />
        </td></tr>
        <tr><td>Type</td><td>
            <asp:DropDownList ID="ddlRegionType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRegionType_SelectedIndexChanged" CausesValidation="false" />
        </td></tr>
        <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <table>
        <tr>
            <td>Locations<br /><asp:ListBox ID="lbRemainingLocations" runat="server" SelectionMode="Multiple" Rows="12" /></td>
            <td>
                <asp:Button ID="btnAddItem" runat="server" Text="&gt;" OnClick="btnAddItem_Click" CausesValidation="false" /><br />
                <asp:Button ID="btnRemoveItem" runat="server" Text="&lt;" OnClick="btnRemoveItem_Click" CausesValidation="false" /><br />
                <asp:Button ID="btnAddAllItems" runat="server" Text="&gt;&gt;" OnClick="btnAddAllItems_Click" CausesValidation="false" /><br />
                <asp:Button ID="btnRemoveAllItems" runat="server" Text="&lt;&lt;" OnClick="btnRemoveAllItems_Click" CausesValidation="false" />
            </td>
            <td>Region's locations<br /><asp:ListBox ID="lbAddedLocations" runat="server" SelectionMode="Multiple" Rows="12" /></td>
        </tr>
    </table>
    <p>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:HyperLink ID="lnkBack" runat="server" NavigateUrl="~/Platform/Region/RegionList.aspx" Text="Back to the regions" />
    </p>
</asp:Content>
