<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.Authors" %>
<table class="form">
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="ddlTitle" Text="Title:" /></td>
        <td><asp:DropDownList ID="ddlTitle" runat="server" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtFirstName" Text="First name:" /></td>
        <td>
            <asp:TextBox ID="txtFirstName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvFirstName" runat="server" ControlToValidate="txtFirstName" Display="Dynamic" ErrorMessage="Enter the first name." />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtLastName" Text="Last name:" /></td>
        <td>
            <asp:TextBox ID="txtLastName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvLastName" runat="server" ControlToValidate="txtLastName" Display="Dynamic" ErrorMessage="Enter the last name." />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtEmail" Text="E-mail:" /></td>
        <td>
            <asp:TextBox ID="txtEmail" runat="server" />
            <asp:CustomValidator ID="emailAddressValidator" runat="server" ControlToValidate="txtEmail" Display="Dynamic" ErrorMessage="Enter a valid e-mail address." />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="ddlCountry" Text="Country:" /></td>
        <td>
            <asp:DropDownList ID="ddlCountry" runat="server" />
            <asp:RequiredFieldValidator ID="rfvCountry" runat="server" ControlToValidate="ddlCountry" Display="Dynamic" ErrorMessage="Choose a country." />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtOrganization" Text="Organization:" /></td>
        <td><asp:TextBox ID="txtOrganization" runat="server" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtPosition" Text="Position:" /></td>
        <td>
            <asp:DropDownList ID="posiotnDropdown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="posiotnDropdown_SelectedIndexChanged" />
            <asp:TextBox ID="txtPosition" runat="server" />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtDepartment" Text="Department:" /></td>
        <td><asp:TextBox ID="txtDepartment" runat="server" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtDegree" Text="Degree:" /></td>
        <td><asp:TextBox ID="txtDegree" runat="server" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtSpeakerTitle" Text="Speaker title:" /></td>
        <td><asp:TextBox ID="txtSpeakerTitle" runat="server" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="ddlAuthorType" Text="Author type:" /></td>
        <td><asp:DropDownList ID="ddlAuthorType" runat="server" /></td>
    </tr>
</table>
<div id="fixedUrlRow" runat="server">
    <asp:Label runat="server" AssociatedControlID="txtFixedUrl" Text="Fixed URL:" />
    <asp:TextBox ID="txtFixedUrl" runat="server" Columns="50" />
    <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtFixedUrl" Display="Dynamic" ErrorMessage="Enter the fixed URL." Enabled="false" />
    <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtFixedUrl" Display="Dynamic"
        ValidationExpression="^[A-Za-z0-9/_.\-]+$" ErrorMessage="A fixed URL has letters, digits and / _ . - only." />
</div>
<p>
    <asp:Label runat="server" AssociatedControlID="txtProfileHtml" Text="Profile:" /><br />
    <asp:TextBox ID="txtProfileHtml" runat="server" TextMode="MultiLine" Rows="5" Columns="60" />
</p>
<p>
    <asp:CheckBox ID="chkHasImage" runat="server" Text="Has an image" />
    <asp:FileUpload ID="fuImage" runat="server" />
    <asp:HiddenField ID="hdnHasImage" runat="server" />
    <asp:CheckBox ID="chkResizeImage" runat="server" Text="Make all image sizes" />
    <asp:Image ID="imgAuthor" runat="server" AlternateText="" />
</p>
<p><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></p>
<asp:HiddenField ID="duplicateAuthor" runat="server" />
