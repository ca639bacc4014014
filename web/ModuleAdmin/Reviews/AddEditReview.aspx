<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Reviews.AddEditReview" MasterPageFile="~/MasterPage.master" ValidateRequest="false" %>
<%@ Register Src="~/ModuleAdmin/Article/ArticleCustomPropertyEditor.ascx" TagPrefix="uc" TagName="ArticleCustomPropertyEditor" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <script src="../../Js/VpRating.js" type="text/javascript"></script>
    <script type="text/javascript">
        function OverrideVerification() {
            return confirm('The author has not verified this review, but has verified another one. Publish it?');
        }
    </script>
    <h1><asp:Label ID="headerLabel" runat="server" /></h1>
    <p>Review type: <span id="reviewTypeTitle" runat="server"></span> <asp:HyperLink ID="associateLink" runat="server" Text="Associations" CssClass="aDialog" /></p>
    <table class="grid">
        <tr><th>E-mail verified</th><th>Revision</th><th>Accepted</th><th>Payment sent</th><th>Published</th><th>Rejected</th></tr>
        <tr>
            <td><asp:Label ID="emailVerifiedStatus" runat="server" /></td>
            <td><asp:Label ID="revisionStatus" runat="server" /></td>
            <td><asp:Label ID="acceptedStatus" runat="server" /></td>
            <td><asp:Label ID="sentPaymentStatus" runat="server" /></td>
            <td><asp:Label ID="publishedStatus" runat="server" /></td>
            <td><asp:Label ID="rejectedStatus" runat="server" /></td>
        </tr>
    </table>
    <p>Payment sent:
        <asp:RadioButtonList ID="sendPaymentRadioButtonList" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" Enabled="false">
            <asp:ListItem Text="Yes" Value="Yes" />
            <asp:ListItem Text="No" Value="No" Selected="True" />
        </asp:RadioButtonList>
    </p>
    <p>
        <asp:Label runat="server" AssociatedControlID="notesTextBox" Text="Notes" /><br />
        <asp:TextBox ID="notesTextBox" runat="server" TextMode="MultiLine" Rows="3" Columns="80" />
        <asp:Button ID="updateButton" runat="server" Text="Update notes" OnClick="UpdateButton_Click" CausesValidation="false" />
    </p>
    <table class="form">
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="reviewTitleTextBox" Text="Title" /></td>
            <td><asp:TextBox ID="reviewTitleTextBox" runat="server" Width="400" />
                <asp:RequiredFieldValidator ID="reviewTitleValidator" runat="server" ControlToValidate="reviewTitleTextBox" Display="Dynamic" ErrorMessage="Enter the title." /></td>
        </tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="productTextBox" Text="Product" /></td>
            <td><asp:TextBox ID="productTextBox" runat="server" Width="300" /><asp:HiddenField ID="productHidden" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="companyTextBox" Text="Company" /></td>
            <td><asp:TextBox ID="companyTextBox" runat="server" Width="300" /><asp:HiddenField ID="companyHidden" runat="server" /></td>
        </tr>
        <tr>
            <td>Preview</td>
            <td><asp:HyperLink ID="previewUrlLabel" runat="server" Target="_blank" /></td>
        </tr>
    </table>
    <h2>Ratings</h2>
    <asp:PlaceHolder ID="ratingContent" runat="server" />
    <h2>Image</h2>
    <p>
        <asp:Image ID="articleImage" runat="server" Width="150" />
        <asp:Label runat="server" AssociatedControlID="imageNameTextBox" Text="Image name" />
        <asp:TextBox ID="imageNameTextBox" runat="server" />
        <asp:FileUpload ID="articleThumbnailImageUpload" runat="server" />
    </p>
    <uc:ArticleCustomPropertyEditor ID="acpArticleProperty" runat="server" DisplayTitle="true" />
    <h2>Author</h2>
    <table class="form">
        <tr><td><asp:Label runat="server" AssociatedControlID="authorFirstNameTextBox" Text="First name" /></td><td><asp:TextBox ID="authorFirstNameTextBox" runat="server" /></td></tr>
        <tr><td><asp:Label runat="server" AssociatedControlID="authorLastNameTextBox" Text="Last name" /></td><td><asp:TextBox ID="authorLastNameTextBox" runat="server" /></td></tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="authorEmailTextBox" Text="E-mail" /></td>
            <td><asp:TextBox ID="authorEmailTextBox" runat="server" Width="300" />
                <asp:CustomValidator ID="emailAddressValidator" runat="server" ControlToValidate="authorEmailTextBox" Display="Dynamic" ErrorMessage="Enter a valid e-mail address." /></td>
        </tr>
    </table>
    <h2>Sections</h2>
    <asp:GridView ID="articleMappingSectionsGrid" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="ArticleMappingSectionsGrid_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Section"><ItemTemplate><asp:Label ID="mappingSectionNameLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Text"><ItemTemplate><asp:TextBox ID="mappingSectionText" runat="server" TextMode="MultiLine" Rows="4" Columns="80" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p>
        <asp:Button ID="saveReviewButton" runat="server" Text="Save" OnClick="saveReviewButton_Click" />
        <asp:Button ID="saveAndAcceptButton" runat="server" Text="Save and accept" OnClick="SaveAndAcceptButton_Click" />
        <asp:Button ID="publishButton" runat="server" Text="Publish" OnClick="publishButton_Click" />
        <asp:HyperLink ID="sendPaymentButton" runat="server" Text="Send payment" CssClass="aDialog" />
        <asp:Button ID="resendVerificationButton" runat="server" Text="Resend verification" OnClick="ResendVerificationButton_Click" CausesValidation="false" />
        <asp:Button ID="rejectButton" runat="server" Text="Reject" OnClick="RejectButton_Click" CausesValidation="false" />
        <asp:Button ID="cancelButton" runat="server" Text="Cancel" OnClick="cancelButton_Click" CausesValidation="false" />
    </p>
    <%-- The product and the company are chosen with the content picker: the name in the text box, the id in the hidden field. --%>
    <script src="<%= ResolveUrl("~/Js/JQuery/jquery.contentPicker.js") %>" type="text/javascript"></script>
    <script type="text/javascript">
        $(function () {
            $('input[id$=productTextBox]').contentPicker({ siteId: VP.SiteId, pageSize: 10, type: 'Product', showName: true, bindings: $('[id$=productHidden]') });
            $('input[id$=companyTextBox]').contentPicker({ siteId: VP.SiteId, pageSize: 10, type: 'Vendor', showName: true, bindings: $('[id$=companyHidden]') });
        });
    </script>
</asp:Content>
