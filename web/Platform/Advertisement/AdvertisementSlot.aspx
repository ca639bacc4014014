<%@ Page Language="C#" Inherits="EvlaRix.Platform.Advertisement.AdvertisementSlot" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Advertisement Slots" /></h1>
    <p><asp:HyperLink ID="lnkAddNew" runat="server" CssClass="aDialog" Text="Add advertisement slot" /></p>
    <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress>
    <div id="AdSlotContent" runat="server">
        <asp:Label ID="lblAdvertisementType" runat="server" AssociatedControlID="ddlAdvertisementType" Text="Advertisement type:" />
        <asp:DropDownList ID="ddlAdvertisementType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAdvertisementType_SelectedIndexChanged" />
        <asp:GridView ID="gvAdSlot" runat="server" AutoGenerateColumns="false" EmptyDataText="No advertisement slots."
            OnRowDataBound="gvAdSlot_RowDataBound" OnRowCommand="gvAdSlot_RowCommand">
            <Columns>
                <asp:BoundField DataField="Description" HeaderText="Description" />
                <asp:TemplateField HeaderText="Vendor"><ItemTemplate><asp:Label ID="lblVendor" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Url"><ItemTemplate><asp:Label ID="lblUrl" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Start"><ItemTemplate><asp:Label ID="lblStartDate" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="End"><ItemTemplate><asp:Label ID="lblEndDate" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="ImpressionTarget" HeaderText="Impression target" />
                <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
                <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteAdSlot" Text="Delete" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:HiddenField ID="hdnAdSlotId" runat="server" />
        <asp:HiddenField ID="hdnUrlId" runat="server" />
    </div>
</asp:Content>
