<%@ Page Language="C#" Inherits="EvlaRix.Platform.User.UserPermissions" MasterPageFile="~/MasterPage.master" ClientIDMode="AutoID" %>
<%-- AutoID: Mono reads a CheckBoxList's posted boxes by its ClientID, which the row suffix of other modes breaks --%>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" /></h1>
    <asp:GridView ID="gvUserRolePermissions" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvUserRolePermissions_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="Subsystem">
                <ItemTemplate>
                    <asp:Label ID="lblSubsystem" runat="server" />
                    <asp:HiddenField ID="hdnSubsystemId" runat="server" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Operations">
                <ItemTemplate><asp:CheckBoxList ID="chklOperations" runat="server" RepeatLayout="Flow" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p>
        <asp:Button ID="btnSavePermission" runat="server" Text="Save" OnClick="btnSavePermission_Click" />
        <asp:Button ID="btnBack" runat="server" Text="Back" />
    </p>
</asp:Content>
