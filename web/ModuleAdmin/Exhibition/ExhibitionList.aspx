<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Exhibition.ExhibitionList" MasterPageFile="~/MasterPage.master" %>
<%@ Register TagPrefix="ex" Namespace="EvlaRix.ModuleAdmin.Exhibition" Assembly="EvlaRix" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Exhibitions</h1>
    <p><asp:HyperLink ID="lnkAdd" runat="server" CssClass="aDialog" Text="Add exhibition" /> <asp:Label ID="lblMessage" runat="server" /></p>
    <asp:GridView ID="gvExhibition" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No exhibitions."
        OnRowDataBound="gvExhibition_RowDataBound" OnRowCommand="gvExhibition_RowCommand">
        <Columns>
            <asp:BoundField HeaderText="Name" DataField="Name" />
            <asp:BoundField HeaderText="Title" DataField="Title" />
            <asp:BoundField HeaderText="Start" DataField="StartDate" DataFormatString="{0:MM/dd/yyyy}" />
            <asp:BoundField HeaderText="End" DataField="EndDate" DataFormatString="{0:MM/dd/yyyy}" />
            <asp:CheckBoxField HeaderText="Enabled" DataField="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkCategories" runat="server" Text="Categories" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkVendors" runat="server" Text="Vendors" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteExhibition" Text="Delete"
                OnClientClick="return confirm('Delete the exhibition with its categories and vendors?');" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <ex:Pager ID="pgrExhibition" runat="server" />
</asp:Content>
