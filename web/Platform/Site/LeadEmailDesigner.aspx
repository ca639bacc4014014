<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.LeadEmailDesigner" MasterPageFile="~/MasterPage.master" Title="Lead Confirmation E-mail" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="headerLabel" runat="server" Text="Confirmation e-mail" /></h1>
    <p><asp:Label ID="emailSubject" runat="server" /></p>
    <p>The e-mail's HTML; script blocks stand between &lt;% and %&gt;.</p>
    <asp:TextBox ID="emailTemplate" runat="server" TextMode="MultiLine" Rows="20" Columns="100" />
    <p>
        <asp:Button ID="saveButton" runat="server" Text="Save" OnClick="saveButton_Click" />
        <asp:Button ID="cancelButton" runat="server" Text="Cancel" OnClick="cancelButton_Click" CausesValidation="false" />
    </p>
</asp:Content>
