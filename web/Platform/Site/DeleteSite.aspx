<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.DeleteSite" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Delete Site</h1>
    <p>
        <asp:DropDownList ID="ddlSite" runat="server"><asp:ListItem Text="-- Select a site --" Value="-1" /></asp:DropDownList>
        <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
    </p>
</asp:Content>
