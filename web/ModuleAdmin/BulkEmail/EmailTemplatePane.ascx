<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.EmailTemplatePane" %>
<asp:HiddenField ID="hdnEditButton" runat="server" />
<p>Pane <asp:TextBox ID="txtPane" runat="server" />
    <asp:RequiredFieldValidator ID="rfvPane" runat="server" ControlToValidate="txtPane" ValidationGroup="pane" ErrorMessage="Enter the pane name." Display="Dynamic" />
    <asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" />
    <asp:Button ID="btnSave" runat="server" ValidationGroup="pane" OnClick="btnSave_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" CausesValidation="false" OnClick="btnReset_Click" /></p>
<asp:GridView ID="gvPanes" runat="server" AutoGenerateColumns="false" EmptyDataText="No panes." OnRowDataBound="gvPanes_RowDataBound" OnRowCommand="gvPanes_RowCommand">
    <Columns>
        <asp:BoundField DataField="Pane" HeaderText="Pane" />
        <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="lbtnEdit" runat="server" CommandName="paneEdit" CausesValidation="false" Text="Edit" />
                <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="paneDelete" CausesValidation="false" Text="Delete" OnClientClick="return confirm('Delete this pane?');" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
