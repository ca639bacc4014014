<%@ Control Language="C#" Inherits="EvlaRix.Platform.User.UserRoles" %>
<p>
    <asp:LinkButton ID="lbtnAll" runat="server" Text="All sites" OnClick="lbtnAll_Click" CausesValidation="false" />
    <asp:LinkButton ID="lbtnOther" runat="server" Text="One site" OnClick="lbtnOther_Click" CausesValidation="false" />
</p>
<asp:MultiView ID="mvRoles" runat="server" ActiveViewIndex="0">
    <asp:View ID="allSiteRoleView" runat="server">
        <div id="divAllSiteRole" runat="server">
            <asp:GridView ID="gvAllSiteRole" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvAllSiteRole_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Id" HeaderText="Id" />
                    <asp:TemplateField HeaderText="Role for all sites"><ItemTemplate><asp:CheckBox ID="chkRole" runat="server" /></ItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
    </asp:View>
    <asp:View ID="selectedSiteRoleView" runat="server">
        <asp:Panel ID="pnlSite" runat="server">
            Site: <asp:DropDownList ID="ddlSite" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSite_SelectedIndexChanged" />
            <asp:RequiredFieldValidator ID="rfvSite" runat="server" ControlToValidate="ddlSite" ErrorMessage="Choose a site." Display="Dynamic" />
        </asp:Panel>
        <asp:GridView ID="gvRole" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvRole_RowDataBound">
            <Columns>
                <asp:BoundField DataField="Id" HeaderText="Id" />
                <asp:TemplateField HeaderText="Role for the site"><ItemTemplate><asp:CheckBox ID="chkRole" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </asp:View>
</asp:MultiView>
