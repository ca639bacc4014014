<%@ Page Language="C#" Inherits="EvlaRix.Platform.ApplicationMessages" MasterPageFile="~/MasterPage.master" Title="Application Messages" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Application Messages</h1>
    <p><asp:HyperLink ID="lnkAddMessage" runat="server" CssClass="aDialog" Text="Add message" /></p>
    <asp:GridView ID="gvMessageList" runat="server" AutoGenerateColumns="false" EmptyDataText="No messages."
        OnRowDataBound="gvMessageList_RowDataBound" OnRowCommand="gvMessageList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblMessageId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Site"><ItemTemplate><asp:Label ID="lblSite" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Application"><ItemTemplate><asp:Label ID="lblApplicationType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Label ID="lblMessageType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Message"><ItemTemplate><asp:Label ID="lblMessage" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Show"><ItemTemplate><asp:CheckBox ID="chkShow" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:LinkButton ID="lbtnResendMessage" runat="server" CommandName="ResendMessage" Text="Resend" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteMessage" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
