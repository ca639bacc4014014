<%@ Control Language="C#" Inherits="EvlaRix.Platform.Advertisement.AdvertisementSlotPopup" %>
<asp:HiddenField ID="hdnAdSlotId" runat="server" />
<asp:HiddenField ID="hdnUrlId" runat="server" />
<table>
    <tr><td>Vendor</td><td><asp:DropDownList ID="ddlVendor" runat="server" /></td></tr>
    <tr><td>Description</td><td>
        <asp:TextBox ID="txtDescription" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtDescription" ErrorMessage="Description required." Display="Dynamic" />
    </td></tr>
    <tr><td>Url</td><td>
        <asp:TextBox ID="txtUrl" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtUrl" ErrorMessage="Url required." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revUrl" runat="server" ControlToValidate="txtUrl" ValidationExpression="http://[A-Za-z0-9.-]{3,}.[A-Za-z]{3}.*"
            ErrorMessage="A url such as http://www.example.com." Display="Dynamic" />
    </td></tr>
    <tr><td>Start date (MM/dd/yyyy)</td><td>
        <asp:TextBox ID="txtStartDate" runat="server" CssClass="datePicker" />
        <asp:Image ID="imgStartDate" runat="server" AlternateText="" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtStartDate" ErrorMessage="Start date required." Display="Dynamic" />
    </td></tr>
    <tr><td>End date (MM/dd/yyyy)</td><td>
        <asp:TextBox ID="txtEndDate" runat="server" CssClass="datePicker" />
        <asp:Image ID="imgEndDate" runat="server" AlternateText="" />
        <asp:Image ID="imgClearEndDate" runat="server" AlternateText="Clear" />
    </td></tr>
    <tr><td>Impression target</td><td>
        <asp:TextBox ID="txtImpressionTarget" runat="server" />
        <asp:RegularExpressionValidator ID="revIntegerValidator" runat="server" ControlToValidate="txtImpressionTarget" ValidationExpression="^\d+$"
            ErrorMessage="A whole number." Display="Dynamic" />
    </td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkEnable" runat="server" Text="Enabled" Checked="true" /></td></tr>
</table>
<script type="text/javascript">
    // The date boxes take a date picker (jQuery UI) where scripts run.
    window.onload = function () { if (window.jQuery && jQuery.fn.datepicker) { jQuery('.datePicker').datepicker({ dateFormat: 'mm/dd/yy' }); } };
</script>
