<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.ReviewType.ReviewTypeList" MasterPageFile="~/MasterPage.master" Title="Review Types" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <script src="../../Js/ReviewList.js" type="text/javascript"></script>
    <h1>Review Types</h1>
    <p>
        <asp:HyperLink ID="addReviewTypeHyperLink" runat="server" Text="Add review type" CssClass="aDialog" />
        <a href="ReviewDashboard.aspx">Review dashboard</a>
    </p>
    <asp:GridView ID="gvReviewType" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvReviewType_RowDataBound"
        OnRowCommand="gvReviewType_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="reviewTypeIdLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="nameLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Title"><ItemTemplate><asp:Label ID="titleLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="descriptionLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Article type"><ItemTemplate><asp:Label ID="articleTypeLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Template"><ItemTemplate><asp:Label ID="articleTemplateName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Order"><ItemTemplate><asp:Label ID="sortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="enabledCheckBox" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="editReviewTypeHyperLink" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:HyperLink ID="designFormHyperLink" runat="server" Text="Design form" />
                    <asp:HyperLink ID="cloneFormHyperLink" runat="server" Text="Clone form" CssClass="aDialog" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Confirmation e-mail">
                <ItemTemplate>
                    <asp:HyperLink ID="editConfirmationTemplate" runat="server" Text="Edit" />
                    <asp:LinkButton ID="viewConfirmationTemplate" runat="server" Text="View" CommandName="viewConfirmation" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Published e-mail">
                <ItemTemplate>
                    <asp:HyperLink ID="editPublishedTemplate" runat="server" Text="Edit" />
                    <asp:LinkButton ID="viewPublishedTemplate" runat="server" Text="View" CommandName="viewPublished" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="reviewTypePager" runat="server" />
</asp:Content>
