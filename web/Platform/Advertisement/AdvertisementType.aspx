<%@ Page Language="C#" Inherits="EvlaRix.Platform.Advertisement.AdvertisementType" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Advertisement Types" /></h1>
    <p><asp:HyperLink ID="lnkAddAdType" runat="server" CssClass="aDialog" Text="Add advertisement type" /></p>
    <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress>
    <asp:GridView ID="gvAdType" runat="server" AutoGenerateColumns="false" EmptyDataText="No advertisement types." OnRowDataBound="gvAdType_RowDataBound">
        <Columns>
            <asp:BoundField DataField="AdvertisementTypeName" HeaderText="Type" />
            <asp:BoundField DataField="Width" HeaderText="Width" />
            <asp:BoundField DataField="Height" HeaderText="Height" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEditAdType" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
