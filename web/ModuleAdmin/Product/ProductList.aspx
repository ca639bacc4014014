<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductList" MasterPageFile="~/MasterPage.master" Title="Products" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <ul class="tabs">
        <li><asp:LinkButton ID="lbtnProductDetails" runat="server" Text="Products" CommandArgument="0" OnClick="lbtnTab_Click" CausesValidation="false" /></li>
        <li><asp:LinkButton ID="lbtnArchiveProducts" runat="server" Text="Archived Products" CommandArgument="1" OnClick="lbtnTab_Click" CausesValidation="false" /></li>
    </ul>
    <asp:PlaceHolder ID="cphProductControl" runat="server" />
</asp:Content>
