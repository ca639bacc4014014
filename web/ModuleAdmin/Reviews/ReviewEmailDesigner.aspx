<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Reviews.ReviewEmailDesigner" MasterPageFile="~/MasterPage.master" Title="Review E-mail" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="headerLabel" runat="server" Text="Review E-mail Designer" /></h1>
    <p>The e-mail's HTML; <code>&lt;%= review.title %&gt;</code>, <code>&lt;%= author.first_name %&gt;</code>, <code>&lt;%= author.last_name %&gt;</code>
        and <code>&lt;%= site.name %&gt;</code> are filled in when it is sent.</p>
    <p><asp:TextBox ID="emailTemplate" runat="server" TextMode="MultiLine" Rows="20" Columns="100" /></p>
    <p>
        <asp:Button ID="saveButton" runat="server" Text="Save" OnClick="saveButton_Click" />
        <asp:Button ID="cancelButton" runat="server" Text="Cancel" OnClick="cancelButton_Click" CausesValidation="false" />
    </p>
</asp:Content>
