<%@ Control Language="C#" Inherits="EvlaRix.SelectSiteDialog" %>
<p>
    <asp:Label ID="lblSite" runat="server" AssociatedControlID="ddlSite" Text="Site:" />
    <asp:DropDownList ID="ddlSite" runat="server" />
    <asp:RequiredFieldValidator ID="rfvSite" runat="server" ControlToValidate="ddlSite"
        ErrorMessage="Choose a site." Display="Dynamic" />
</p>
