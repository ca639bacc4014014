<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.PopupWindow" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>EvlaRix - Categories</title>
    <link href="../css/site.css" rel="stylesheet" type="text/css" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbtnpopup" runat="server" Text="Choose categories" OnClick="lbtnpopup_Click" />
        <ajaxToolkit:ModalPopupExtender ID="MPE" runat="server" TargetControlID="lbtnpopup" PopupControlID="Panel1"
            CancelControlID="btnCancel" />
        <asp:Panel ID="Panel1" runat="server">
            <asp:GridView ID="gvListItems" runat="server" AutoGenerateColumns="false" OnLoad="CallpopupWindow">
                <Columns>
                    <asp:BoundField DataField="Id" HeaderText="Id" />
                    <asp:BoundField DataField="Name" HeaderText="Name" />
                    <asp:TemplateField HeaderText="Choose">
                        <ItemTemplate>
                            <asp:CheckBox ID="chkGetItem" runat="server" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnNewSpec" runat="server" Text="Add" OnClick="btnNewSpec_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" />
        </asp:Panel>
        <asp:Panel ID="pnlAddedSpecs" runat="server">
            <asp:GridView ID="gvNewSpecs" runat="server" AutoGenerateColumns="false">
                <Columns>
                    <asp:BoundField DataField="Id" HeaderText="Id" />
                    <asp:BoundField DataField="Name" HeaderText="Name" />
                </Columns>
            </asp:GridView>
        </asp:Panel>
    </form>
</body>
</html>
