<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Reviews.AddEditReviewType" %>
<table class="form">
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="reviewTypeName" Text="Name" /></td>
        <td><asp:TextBox ID="reviewTypeName" runat="server" Width="300" />
            <asp:RequiredFieldValidator ID="reviewTypeValidator" runat="server" ControlToValidate="reviewTypeName" Display="Dynamic" ErrorMessage="Enter the name." /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="reviewTitle" Text="Title" /></td>
        <td><asp:TextBox ID="reviewTitle" runat="server" Width="300" />
            <asp:RequiredFieldValidator ID="reviewTitleValidator" runat="server" ControlToValidate="reviewTitle" Display="Dynamic" ErrorMessage="Enter the title." /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="description" Text="Description" /></td>
        <td><asp:TextBox ID="description" runat="server" TextMode="MultiLine" Rows="3" Width="300" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="sortOrder" Text="Sort order" /></td>
        <td><asp:TextBox ID="sortOrder" runat="server" Width="60" />
            <asp:RegularExpressionValidator ID="sortOrderValidator" runat="server" ControlToValidate="sortOrder" ValidationExpression="^\d*$" Display="Dynamic"
                ErrorMessage="The sort order is a number." /></td>
    </tr>
    <tr><td></td><td><asp:CheckBox ID="enabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="articleTypes" Text="Article type" /></td>
        <td><asp:DropDownList ID="articleTypes" runat="server" AutoPostBack="true" AppendDataBoundItems="true" OnSelectedIndexChanged="articleTypeList_SelectedIndexChanged" />
            <asp:HyperLink ID="articleTypesLink" runat="server" Text="Article types" NavigateUrl="~/ModuleAdmin/Article/ArticleTypeList.aspx" Target="_blank" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="articleTemplateList" Text="Article template" /></td>
        <td><asp:DropDownList ID="articleTemplateList" runat="server" />
            <asp:HyperLink ID="HyperLink1" runat="server" Text="Article type templates" NavigateUrl="~/ModuleAdmin/Article/ArticleTypeList.aspx" Target="_blank" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="reviewTrackingEmail" Text="Review tracking e-mails" /></td>
        <td><asp:TextBox ID="reviewTrackingEmail" runat="server" Width="300" /> (separated by commas)</td>
    </tr>
    <tr>
        <td><asp:CheckBox ID="hasImage" runat="server" Text="Image" /></td>
        <td>
            <asp:FileUpload ID="reviewTypeImageFileUpload" runat="server" />
            <asp:HiddenField ID="hasImageHidden" runat="server" />
            <asp:HiddenField ID="imageNameHidden" runat="server" />
            <asp:Image ID="reviewTypeImage" runat="server" Visible="false" Width="100" />
        </td>
    </tr>
</table>
