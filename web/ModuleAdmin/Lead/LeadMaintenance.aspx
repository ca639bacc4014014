<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Lead.LeadMaintenance" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Lead maintenance" /></h1>
    <table class="form">
        <tr><th>Lead id</th><td><asp:TextBox ID="txtLeadId" runat="server" />
            <asp:RegularExpressionValidator ID="rvLeadId" runat="server" ControlToValidate="txtLeadId" ValidationExpression="^\d+$" ErrorMessage="A number." Display="Dynamic" /></td></tr>
        <tr><th>From</th><td><asp:TextBox ID="txtStartDate" runat="server" /> to <asp:TextBox ID="txtEndDate" runat="server" /></td></tr>
        <tr><th>Product id</th><td><asp:TextBox ID="txtleadProductId" runat="server" />
            <asp:RegularExpressionValidator ID="rvLeadProductId" runat="server" ControlToValidate="txtleadProductId" ValidationExpression="^\d+$" ErrorMessage="A number." Display="Dynamic" /></td></tr>
    </table>
    <p>
        <asp:Button ID="btnfilter" runat="server" Text="Filter" OnClick="btnfilter_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
    </p>
    <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>Working...</ProgressTemplate></asp:UpdateProgress>
    <p>
        <asp:Button ID="btnSendTop" runat="server" Text="Send selected" OnClick="btnSendTop_Click" />
        <asp:Button ID="btnDeleteTop" runat="server" Text="Delete selected" OnClick="btnDeleteTop_Click" OnClientClick="return confirm('Delete the selected leads?');" />
    </p>
    <asp:GridView ID="gvLeads" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No leads."
        OnDataBound="gvLeads_DataBound" OnRowCommand="gvLeads_RowCommand">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Lead"><ItemTemplate><asp:Label ID="lblLeadId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Created"><ItemTemplate><asp:Label ID="lblCreated" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Product"><ItemTemplate><asp:Label ID="lblProductName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblUserName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Address"><ItemTemplate><asp:Label ID="lblAddress" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Phone"><ItemTemplate><asp:Label ID="lblPhone" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="E-mail"><ItemTemplate><asp:Label ID="lblEmail" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Status"><ItemTemplate><%# ((VerticalPlatform.Core.Data.CompositeEntities.LeadDeployInformation)Container.DataItem).Lead.LeadStatus %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnVerify" runat="server" CommandName="Verify" Text="Verify" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteLead" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pgLead" runat="server" OnPageIndexClickEvent="pgLead_PageIndexClick" />
    <p>
        <asp:Button ID="btnSendBottom" runat="server" Text="Send selected" OnClick="btnSendBottom_Click" />
        <asp:Button ID="btnDeleteBottom" runat="server" Text="Delete selected" OnClick="btnDeleteBottom_Click" OnClientClick="return confirm('Delete the selected leads?');" />
    </p>
</asp:Content>
