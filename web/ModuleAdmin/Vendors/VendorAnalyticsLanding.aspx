<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorAnalyticsLanding" MasterPageFile="~/MasterPage.master" Title="Vendor Analytics" AutoEventWireup="true" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <div id="analyticsDiv" runat="server">
        <h1><asp:Label ID="lblVendorName" runat="server" /></h1>
        <p><asp:HyperLink ID="lnkBackToVendorList" runat="server" Text="Back to the vendor list" NavigateUrl="~/ModuleAdmin/Vendors/VendorList.aspx" /></p>
        <p>
            <asp:Label ID="Label1" runat="server" Text="From (MM/DD/YYYY)" /> <asp:TextBox ID="txtFromDate" runat="server" />
            <asp:Label ID="Label2" runat="server" Text="To (MM/DD/YYYY)" /> <asp:TextBox ID="txtToDate" runat="server" />
            <asp:Button ID="btnProcess" runat="server" Text="Show" OnClick="btnProcess_Click" />
        </p>
        <div id="divResults" runat="server" visible="false">
            <h3><asp:Label ID="lblContactLeads" runat="server" /></h3>
            <asp:GridView ID="gvContactLeads" runat="server" AutoGenerateColumns="false" CssClass="grid" DataKeyNames="contentId" OnDataBound="gvContactLeads_DataBound">
                <Columns>
                    <asp:BoundField DataField="contentId" HeaderText="Product Id" />
                    <asp:TemplateField HeaderText="Product"><ItemTemplate><asp:Label ID="lblProductName" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="count" HeaderText="Leads" />
                </Columns>
            </asp:GridView>
            <h3><asp:Label ID="lblClickthroughs" runat="server" /></h3>
            <asp:GridView ID="gvClickthroughs" runat="server" AutoGenerateColumns="false" CssClass="grid" DataKeyNames="ClickThrough" OnDataBound="gvClickthroughs_DataBound">
                <Columns>
                    <asp:BoundField DataField="ClickThrough" HeaderText="URL Id" />
                    <asp:TemplateField HeaderText="URL"><ItemTemplate><asp:Label ID="lblUrlName" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="count" HeaderText="Click-throughs" />
                </Columns>
            </asp:GridView>
            <h3><asp:Label ID="lblItemDetailsPageViews" runat="server" /></h3>
            <asp:GridView ID="gvItemDetailPageViews" runat="server" AutoGenerateColumns="false" CssClass="grid" DataKeyNames="contentId" OnDataBound="gvItemDetailPageViews_DataBound">
                <Columns>
                    <asp:BoundField DataField="contentId" HeaderText="Product Id" />
                    <asp:TemplateField HeaderText="Product"><ItemTemplate><asp:Label ID="lblProductName" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="count" HeaderText="Page Views" />
                </Columns>
            </asp:GridView>
        </div>
    </div>
</asp:Content>
