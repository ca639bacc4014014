<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.ProductSummaryControl" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<table class="form">
    <tr>
        <td><asp:LinkButton ID="lbtnMiniized" runat="server" Text="Minimized" CommandArgument="7" OnClick="lbtn_Click" CausesValidation="false" /></td>
        <td><asp:Label ID="lblMinimized" runat="server" /></td>
        <td><asp:LinkButton ID="lbtnStandard" runat="server" Text="Standard" CommandArgument="8" OnClick="lbtn_Click" CausesValidation="false" /></td>
        <td><asp:Label ID="lblStandard" runat="server" /></td>
        <td><asp:LinkButton ID="lbtnFeatured" runat="server" Text="Featured" CommandArgument="9" OnClick="lbtn_Click" CausesValidation="false" /></td>
        <td><asp:Label ID="lblFeatured" runat="server" /></td>
        <td><asp:LinkButton ID="lbtnFeaturedPlus" runat="server" Text="Featured Plus" CommandArgument="10" OnClick="lbtn_Click" CausesValidation="false" /></td>
        <td><asp:Label ID="lblFeaturedPlus" runat="server" /></td>
        <td><asp:LinkButton ID="lbtnTotal" runat="server" Text="Total" CommandArgument="5" OnClick="lbtn_Click" CausesValidation="false" /></td>
        <td><asp:Label ID="lblTotal" runat="server" /></td>
        <td><asp:LinkButton ID="lbtnLive" runat="server" Text="Live" CommandArgument="6" OnClick="lbtn_Click" CausesValidation="false" /></td>
        <td><asp:Label ID="lblLive" runat="server" /></td>
    </tr>
</table>
<asp:HiddenField ID="hdnSelectedStatus" runat="server" />
<p><asp:Button ID="btnAddProduct" runat="server" Text="Add Product" OnClick="btnAddProduct_Click" CausesValidation="false" /></p>
<h3><asp:Label ID="lblGridTitle" runat="server" /></h3>
<asp:GridView ID="gvProducts" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvProducts_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Enabled">
            <ItemTemplate><asp:ImageButton ID="ibtnProductEnable" runat="server" OnClick="ibtnProductEnable_Click" CausesValidation="false" AlternateText="Enabled" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Literal ID="ltlProductIdColumn" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="Name" HeaderText="Name" />
        <asp:TemplateField HeaderText="Lead Form"><ItemTemplate><asp:HyperLink ID="lnkLeadForm" runat="server" Text="Lead Form" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Multimedia"><ItemTemplate><asp:HyperLink ID="lnkMultimediaItem" runat="server" Text="Multimedia" CssClass="aDialog" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Edit"><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="pagerProducts" runat="server" OnPageIndexClickEvent="pagerProducts_PageIndexClick" />
