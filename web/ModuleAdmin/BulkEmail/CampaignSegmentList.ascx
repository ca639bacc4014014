<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignSegmentList" %>
<p>Site <asp:DropDownList ID="ddlSites" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSites_SelectedIndexChange" />
    Type <asp:DropDownList ID="ddlSegmentTypes" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSegmentTypes_SelectedIndexChange" />
    Status <asp:DropDownList ID="segmentStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="segmentStatus_SelectedIndexChanged" /></p>
<p>Segment <asp:DropDownList ID="ddlSegments" runat="server" />
    <asp:Button ID="btnAddSegment" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddSegment_Click" /></p>
<asp:GridView ID="gvSegments" runat="server" AutoGenerateColumns="false" EmptyDataText="No segments." OnRowDataBound="gvSegments_RowDataBound" OnRowCommand="gvSegments_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Segment"><ItemTemplate><asp:Literal ID="ltlName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Site"><ItemTemplate><asp:Literal ID="ltlSite" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Literal ID="ltlType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteSegment" CausesValidation="false" Text="Remove" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
