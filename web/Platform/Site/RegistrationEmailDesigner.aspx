<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.RegistrationEmailDesigner" MasterPageFile="~/MasterPage.master" Title="Registration E-mail" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Registration confirmation e-mail</h1>
    <p>The e-mail's HTML; script blocks stand between &lt;% and %&gt;.</p>
    <asp:TextBox ID="emailTemplate" runat="server" TextMode="MultiLine" Rows="20" Columns="100" />
    <p>
        <asp:Button ID="saveButton" runat="server" Text="Save" OnClick="saveButton_OnClick" />
        <asp:Button ID="cancelButton" runat="server" Text="Cancel" OnClick="cancelButton_OnClick" CausesValidation="false" />
    </p>
</asp:Content>
