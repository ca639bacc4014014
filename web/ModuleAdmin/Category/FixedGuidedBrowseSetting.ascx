<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.FixedGuidedBrowseSetting" %>
<asp:HiddenField ID="hdnTabIndex" runat="server" />
<div id="fixedUrlDiv" runat="server">
    <p>Fixed URL: <asp:TextBox ID="fixedUrl" runat="server" Columns="60" />
        <asp:RequiredFieldValidator ID="fixedUrlRequiredFieldValidator" runat="server" ControlToValidate="fixedUrl" ErrorMessage="Please enter a fixed URL." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="fixedUrlExpressionValidator" runat="server" ControlToValidate="fixedUrl" ValidationExpression="^((?:\/[a-zA-Z0-9]+(?:_[a-zA-Z0-9]+)*(?:\-[a-zA-Z0-9]+)*)+)/$" ErrorMessage="A URL such as /widgets/blue/." Display="Dynamic" /></p>
</div>
<p>Module title naming rule: <asp:TextBox ID="moduleTitleNamingRule" runat="server" Columns="60" /></p>
<h3>Metadata</h3>
<asp:PlaceHolder ID="guidedBrowseMetaData" runat="server" />
