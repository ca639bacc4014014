<%@ Control Language="C#" Inherits="EvlaRix.Controls.ActionList" %>
<p><asp:CheckBox ID="chkSpecify" runat="server" AutoPostBack="true" OnCheckedChanged="chkSpecify_CheckedChanged" /></p>
<asp:GridView ID="gvAction" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="The site has no actions."
    OnRowDataBound="gvAction_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Enabled">
            <ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" /><asp:HiddenField ID="hdnActionId" runat="server" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Action"><ItemTemplate><asp:Literal ID="ltlName" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Default"><ItemTemplate><asp:RadioButton ID="rdbDefault" runat="server" GroupName="DefaultAction" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Order"><ItemTemplate><asp:TextBox ID="txtOrder" runat="server" Columns="4" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
