<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductDisplayStatusDetail" %>
<p><asp:Literal ID="ltlDescription" runat="server" /><br /><asp:Literal ID="ltlDefaultRank" runat="server" /><br /><asp:Literal ID="ltlDefaultSearchRank" runat="server" /></p>
<p><asp:HyperLink ID="lnkAddDisplayStatus" runat="server" Text="Add Display Status" CssClass="aDialog" /></p>
<asp:GridView ID="gvProductDisplayStatus" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No display statuses."
    OnRowCommand="gvProductDisplayStatus_RowCommand" OnRowDataBound="gvProductDisplayStatus_RowDataBound">
    <Columns>
        <asp:BoundField DataField="StartDate" HeaderText="Start Date" DataFormatString="{0:MM/dd/yyyy}" />
        <asp:BoundField DataField="EndDate" HeaderText="End Date" DataFormatString="{0:MM/dd/yyyy}" />
        <asp:TemplateField HeaderText="New Rank"><ItemTemplate><asp:Literal ID="ltlNewRank" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Search Rank"><ItemTemplate><asp:Literal ID="ltlNewSearchRank" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="Remove" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
