<%@ Page Language="C#" Inherits="EvlaRix.Platform.Page" MasterPageFile="~/MasterPage.master" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <asp:HiddenField ID="hdnTabIndex" runat="server" />
    <table class="form">
        <tr><th>Name</th><td>
            <asp:DropDownList ID="ddlPageName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvPage" runat="server" ControlToValidate="ddlPageName" ErrorMessage="Choose the application page." Display="Dynamic" />
            <asp:TextBox ID="txtPageName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvPageName" runat="server" ControlToValidate="txtPageName" ErrorMessage="Enter the page's name." Display="Dynamic" /></td></tr>
        <tr><th>Title</th><td><asp:TextBox ID="txtTitle" runat="server" />
            <asp:RequiredFieldValidator ID="rfvPageTitle" runat="server" ControlToValidate="txtTitle" ErrorMessage="Enter the page's title." Display="Dynamic" />
            <asp:CheckBox ID="hideTitle" runat="server" Text="Hide title" /><asp:HiddenField ID="hdnHideTitle" runat="server" /></td></tr>
        <tr><th>Navigation title</th><td><asp:TextBox ID="txtNavigationTitle" runat="server" /><asp:HiddenField ID="hdnNavigationTitle" runat="server" /></td></tr>
        <tr><th>Fixed url</th><td><asp:TextBox ID="txtFixedUrl" runat="server" />
            <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ErrorMessage="Enter the fixed url." Display="Dynamic" />
            <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ValidationExpression="^[^\s]+$" ErrorMessage="No spaces, please." Display="Dynamic" /></td></tr>
        <tr><th>Query string</th><td><asp:TextBox ID="txtQueryString" runat="server" /></td></tr>
        <tr><th>Title prefix</th><td><asp:TextBox ID="txtTitlePrefix" runat="server" /></td></tr>
        <tr><th>Default title prefix</th><td><asp:TextBox ID="txtDefaultTitlePrefix" runat="server" /><asp:HiddenField ID="hdnDefaultTitlePrefix" runat="server" /></td></tr>
        <tr><th>Title suffix</th><td><asp:TextBox ID="txtTitleSuffix" runat="server" /></td></tr>
        <tr><th>Description prefix</th><td><asp:TextBox ID="txtDescriptionPrefix" runat="server" /></td></tr>
        <tr><th>Description suffix</th><td><asp:TextBox ID="txtDescriptionSuffix" runat="server" /></td></tr>
        <tr><th>Keywords</th><td><asp:TextBox ID="txtKeywords" runat="server" /></td></tr>
        <tr><th>Flags</th><td>
            <asp:CheckBox ID="chkHidden" runat="server" Text="Hidden" />
            <asp:CheckBox ID="chkNavigable" runat="server" Text="Navigable" Checked="true" />
            <asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" />
            <asp:CheckBox ID="chkIncludeInSitemap" runat="server" Text="In sitemap" />
            <asp:CheckBox ID="chkLoginToView" runat="server" Text="Sign in to view" /></td></tr>
        <tr><th>Sitemap priority</th><td><asp:TextBox ID="txtPriority" runat="server" />
            <asp:RegularExpressionValidator ID="revPriorityValidator" runat="server" ControlToValidate="txtPriority" ValidationExpression="^(0(\.\d+)?|1(\.0+)?)$" ErrorMessage="0.0 to 1.0." Display="Dynamic" />
            <asp:HiddenField ID="hdnPriority" runat="server" /></td></tr>
        <tr><th>Change frequency</th><td><asp:DropDownList ID="ddlChangeFrequency" runat="server">
            <asp:ListItem Value="" Text="" /><asp:ListItem Value="always" /><asp:ListItem Value="hourly" /><asp:ListItem Value="daily" /><asp:ListItem Value="weekly" /><asp:ListItem Value="monthly" /><asp:ListItem Value="yearly" /><asp:ListItem Value="never" />
            </asp:DropDownList><asp:HiddenField ID="hdnChangeFrequency" runat="server" /></td></tr>
        <tr><th>Parent page</th><td><asp:DropDownList ID="ddlParentPage" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="(none)" /></asp:DropDownList></td></tr>
        <tr><th>Substitute page</th><td><asp:DropDownList ID="ddlSubstitutePage" runat="server"><asp:ListItem Value="" Text="(none)" /></asp:DropDownList><asp:HiddenField ID="hdnSubstitutePage" runat="server" /></td></tr>
        <tr><th>Substitute external url</th><td><asp:TextBox ID="txtSubstitutePageExternalUrl" runat="server" />
            <asp:RegularExpressionValidator ID="revSubstitutePageExternalUrl" runat="server" ControlToValidate="txtSubstitutePageExternalUrl" ValidationExpression="^https?://.+$" ErrorMessage="An http(s) address, please." Display="Dynamic" />
            <asp:HiddenField ID="hdnSubstitutePageExternalUrl" runat="server" />
            <asp:CheckBox ID="openExternalSubPageInNewWindowCheckBox" runat="server" Text="New window" /><asp:HiddenField ID="openExternalSubPageInNewWindowHidden" runat="server" /></td></tr>
        <tr><th>Template</th><td><asp:DropDownList ID="ddlTemplate" runat="server" />
            <asp:RequiredFieldValidator ID="rfvPageTemplate" runat="server" ControlToValidate="ddlTemplate" ErrorMessage="Choose a template." Display="Dynamic" /></td></tr>
        <tr><th>CSS class</th><td><asp:TextBox ID="txtCustomCssClass" runat="server" /><asp:HiddenField ID="hdnCustomCssClass" runat="server" /></td></tr>
        <tr><th>Web analytics</th><td>
            <asp:CheckBox ID="chkPageAnalyticsCode" runat="server" Text="Enabled" /><asp:HiddenField ID="hdnPageAnalyticsCode" runat="server" />
            <asp:CheckBox ID="chkPlaceWebAnalyticsCodeAtBottom" runat="server" Text="At the bottom" /><asp:HiddenField ID="hdnPlaceWebAnalyticsCodeAtBottom" runat="server" />
            <asp:TextBox ID="txtWebAnalyticsCode" runat="server" TextMode="MultiLine" /><asp:Image ID="imgInfo" runat="server" AlternateText="The page's own analytics code." />
            <asp:HiddenField ID="hdnWebAnalyticsCode" runat="server" /></td></tr>
        <tr><th>Same origin header</th><td><asp:CheckBox ID="chkSameOriginHeader" runat="server" /><asp:HiddenField ID="hdnSameOriginHeader" runat="server" /></td></tr>
        <tr><th>Page styles</th><td><asp:TextBox ID="TxtPageSpecificStyles" runat="server" TextMode="MultiLine" /><asp:HiddenField ID="HdnPageSpecificStyles" runat="server" />
            <asp:CheckBox ID="ChkApplyPageSpecificStylesOnly" runat="server" Text="Only these" /><asp:HiddenField ID="HdnApplyPageSpecificStylesOnly" runat="server" /></td></tr>
    </table>
    <asp:Label ID="lblMessage" runat="server" />
    <p>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
        <asp:HyperLink ID="lnkPageDesigner" runat="server" Text="Design the page" Visible="false" />
    </p>
</asp:Content>
