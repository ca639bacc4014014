<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Lead.LeadManagement" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Leads <asp:Label ID="lblHeader" runat="server" /></h1>
    <p>
        <asp:LinkButton ID="lbtnDeployLeads" runat="server" Text="Lead maintenance" OnClick="lbtnDeployLeads_Click" />
        <asp:LinkButton ID="lbtnClose" runat="server" Text="Close" Visible="false" />
    </p>
    <h2>Lead e-mail addresses</h2>
    <p><a class="aDialog" href="<%= ResolveUrl("~/DialogHost.aspx?pconid=210&vid=" + Server.UrlEncode(Request.QueryString["vid"])) %>">Add e-mail</a></p>
    <asp:HiddenField ID="hdnEmailId" runat="server" />
    <asp:GridView ID="gvEmails" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No e-mail addresses."
        OnRowCreated="gvEmails_RowCreated" OnRowCommand="gvEmails_RowCommand">
        <Columns>
            <asp:BoundField HeaderText="E-mail" DataField="EmailAddress" />
            <asp:CheckBoxField HeaderText="Enabled" DataField="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDeleteEmail" runat="server" CommandName="DeleteEmail" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <h2>Leads</h2>
    <table class="form">
        <tr><th>Lead id</th><td><asp:TextBox ID="txtSearchLeadId" runat="server" /></td></tr>
        <tr><th>Product id</th><td><asp:TextBox ID="txtSearchProductId" runat="server" /></td></tr>
        <tr><th>From</th><td><asp:TextBox ID="txtStartDate" runat="server" /> to <asp:TextBox ID="txtEndDate" runat="server" /></td></tr>
        <tr><th></th><td><asp:CheckBox ID="chkShowAll" runat="server" Text="Created and confirmed only" AutoPostBack="true" OnCheckedChanged="chkShowAll_CheckedChanged" /></td></tr>
    </table>
    <p>
        <asp:Button ID="btnSearchLeads" runat="server" Text="Search" OnClick="btnSearchLeads_Click" />
        <asp:Button ID="btnResetLeads" runat="server" Text="Reset" OnClick="btnResetLeads_Click" />
    </p>
    <asp:GridView ID="gvLeads" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No leads."
        OnRowDataBound="gvLeads_RowDataBound" OnRowCommand="gvLeads_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Lead"><ItemTemplate><asp:Label ID="lblLeadId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Status"><ItemTemplate><asp:Label ID="lblLeadStatus" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Created"><ItemTemplate><asp:Label ID="lblCreated" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Product"><ItemTemplate><asp:Label ID="lblProductName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblUserName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Address"><ItemTemplate><asp:Label ID="lblAddress" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Phone"><ItemTemplate><asp:Label ID="lblPhone" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="E-mail"><ItemTemplate><asp:Label ID="lblEmail" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnVerify" runat="server" CommandName="Verify" Text="Verify" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteLead" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Panel ID="pnlPaging" runat="server" CssClass="pager" Visible="false">
        <asp:LinkButton ID="lbtnStart" runat="server" Text="[First]" OnClick="lbtnStart_Click" />
        <asp:LinkButton ID="lbtnPrev" runat="server" Text="[Previous]" OnClick="lbtnPrev_Click" />
        <asp:Label ID="lblCurrent" runat="server" />
        <asp:LinkButton ID="lbtnNext" runat="server" Text="[Next]" OnClick="lbtnNext_Click" />
        <asp:LinkButton ID="lbtnEnd" runat="server" Text="[Last]" OnClick="lbtnEnd_Click" />
        <asp:HiddenField ID="hdnCurrentPage" runat="server" Value="1" />
    </asp:Panel>
</asp:Content>
