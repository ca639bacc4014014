<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.TestEmail" %>
<p>Send through <asp:DropDownList ID="ddlSendingOptions" runat="server" /></p>
<p>E-mail addresses (separated by commas)<br /><asp:TextBox ID="txtEmailList" runat="server" Columns="60" /></p>
<div id="divCampaignOwners" runat="server">
    <p>Owners</p>
    <asp:GridView ID="gvOwnerEmails" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvOwnerEmails_RowDataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Owner"><ItemTemplate><asp:Literal ID="ltlOwner" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</div>
