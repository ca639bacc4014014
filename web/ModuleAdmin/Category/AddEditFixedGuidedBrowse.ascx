<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AddEditFixedGuidedBrowse" %>
<table class="form">
    <tr><td>Name</td><td><asp:TextBox ID="txtFixedGuidedBrowseName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvGuidedBrowseName" runat="server" ControlToValidate="txtFixedGuidedBrowseName" ErrorMessage="Please enter a name." Display="Dynamic" /></td></tr>
    <tr id="segmentSizeRowDisplay" runat="server"><td><asp:Literal ID="ltlSizeLabel" runat="server" Text="Segment size" /></td><td><asp:TextBox ID="txtSegmentSize" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSegmentSize" runat="server" ControlToValidate="txtSegmentSize" ErrorMessage="Please enter a segment size." Display="Dynamic" Enabled="false" />
        <asp:CompareValidator ID="cpvFixedGuidedBrowseSegmentSize" runat="server" ControlToValidate="txtSegmentSize" Operator="GreaterThan" Type="Integer" ValueToCompare="0" ErrorMessage="The segment size must be above 0." Display="Dynamic" /></td></tr>
    <tr><td>Prefix</td><td><asp:TextBox ID="txtGuidedBrowsePrefix" runat="server" /></td></tr>
    <tr><td>Suffix</td><td><asp:TextBox ID="txtGuidedBrowseSuffix" runat="server" /></td></tr>
    <tr><td>Naming rule</td><td><asp:TextBox ID="txtGuidedBrowseNamingRule" runat="server" /></td></tr>
    <tr><td>Secondary naming rule</td><td><asp:TextBox ID="secondaryNamingRuleTxt" runat="server" /></td></tr>
    <tr><td>Enabled</td><td><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></td></tr>
    <tr><td>Dynamic</td><td><asp:CheckBox ID="isDynamic" runat="server" /></td></tr>
    <tr><td>Include in sitemap</td><td><asp:CheckBox ID="includeInSitemap" runat="server" /></td></tr>
    <tr><td>Exclude primary options</td><td><asp:CheckBox ID="excludePrimaryOptions" runat="server" /></td></tr>
    <tr><td>Has image</td><td><asp:CheckBox ID="hasImageCheck" runat="server" /></td></tr>
    <tr><td>Image</td><td><asp:Image ID="fgbImg" runat="server" Visible="false" /> <asp:FileUpload ID="imageUpload" runat="server" /></td></tr>
</table>
