<%@ Control Language="C#" Inherits="EvlaRix.Platform.Advertisement.AdvertisementTypePopup" %>
<asp:HiddenField ID="hdnAdTypeId" runat="server" />
<table>
    <tr><td>Type name</td><td>
        <asp:TextBox ID="txtAdTypeName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvAdType" runat="server" ControlToValidate="txtAdTypeName" ErrorMessage="Type name required." Display="Dynamic" />
    </td></tr>
    <tr><td>Width (px)</td><td>
        <asp:TextBox ID="txtWidth" runat="server" />
        <asp:RequiredFieldValidator ID="rfvWidth" runat="server" ControlToValidate="txtWidth" ErrorMessage="Width required." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revWidth" runat="server" ControlToValidate="txtWidth" ValidationExpression="^\d{1,5}$" ErrorMessage="A number." Display="Dynamic" />
    </td></tr>
    <tr><td>Height (px)</td><td>
        <asp:TextBox ID="txtHeight" runat="server" />
        <asp:RequiredFieldValidator ID="rfvHeight" runat="server" ControlToValidate="txtHeight" ErrorMessage="Height required." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revHeight" runat="server" ControlToValidate="txtHeight" ValidationExpression="^\d{1,5}$" ErrorMessage="A number." Display="Dynamic" />
    </td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
</table>
<asp:Label ID="lblInformation" runat="server" />
