<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.ParameterControl" %>
<table class="form">
    <tr><td>Show image</td><td><asp:RadioButtonList ID="rdblShowImage" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Show price</td><td><asp:RadioButtonList ID="rdblShowPrice" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr>
        <td><asp:Literal ID="ltlShowRequestInformationLink" runat="server" Text="Show request information link" /></td>
        <td><asp:RadioButtonList ID="rbdlShowRequestInformationLink" runat="server" RepeatDirection="Horizontal" /></td>
    </tr>
    <tr><td>Disable all actions</td><td><asp:RadioButtonList ID="rdblDisableAllAction" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Show address</td><td><asp:RadioButtonList ID="rdblShowAddress" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Show e-mail</td><td><asp:RadioButtonList ID="rdblShowEmail" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Show phone numbers</td><td><asp:RadioButtonList ID="rdblShowPhoneNumbers" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Show website</td><td><asp:RadioButtonList ID="rdblShowWebsite" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Disable featured status</td><td><asp:RadioButtonList ID="rbdlDisableFeaturedStatus" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Disable featured plus status</td><td><asp:RadioButtonList ID="rbdDisableFeaturePlusStatus" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Show ask a question</td><td><asp:RadioButtonList ID="rbnlShowAskAQuestion" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Leads for individual products</td><td><asp:CheckBox ID="chkLeadsForIndividualProducts" runat="server" /></td></tr>
    <tr><td>International contact first</td><td><asp:CheckBox ID="chkInternationalContactFirst" runat="server" /></td></tr>
    <tr><td>Enable primary lead</td><td><asp:RadioButtonList ID="rdblEnablePrimaryLead" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Secondary lead button</td><td><asp:RadioButtonList ID="rdblSecondaryLeadButton" runat="server" RepeatDirection="Horizontal" /></td></tr>
    <tr><td>Disable other lead form submits</td><td><asp:CheckBox ID="chkDisableOtherLeadFormSubmits" runat="server" /></td></tr>
    <tr><td>Real time vendor API</td><td><asp:CheckBox ID="enableRealTimeVendorAPI" runat="server" /></td></tr>
    <tr><td>Real time lead transfer</td><td><asp:CheckBox ID="enableRealTimeLead" runat="server" /></td></tr>
    <tr>
        <td>Lead transfer URL</td>
        <td>
            <asp:TextBox ID="leadUrl" runat="server" Width="400" />
            <asp:RequiredFieldValidator ID="leadUrlRequiredValidator" runat="server" ControlToValidate="leadUrl" Enabled="false" ErrorMessage="Please enter the lead URL." Display="Dynamic" />
            <asp:RegularExpressionValidator ID="revleadUrl" runat="server" ControlToValidate="leadUrl" ValidationExpression="^https?://.+$" ErrorMessage="Please enter a valid URL." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Tracking script</td>
        <td>
            <asp:TextBox ID="trackScript" runat="server" TextMode="MultiLine" Rows="3" Columns="60" />
            <asp:RequiredFieldValidator ID="tackingScriptRequiredValidator" runat="server" ControlToValidate="trackScript" Enabled="false" ErrorMessage="Please enter the tracking script." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Lead report API password</td>
        <td>
            <asp:TextBox ID="leadReportPassword" runat="server" />
            <asp:RegularExpressionValidator ID="revLeadReportPassword" runat="server" ControlToValidate="leadReportPassword" ValidationExpression="^\S{6,}$" ErrorMessage="The password needs at least 6 characters." Display="Dynamic" />
        </td>
    </tr>
</table>
