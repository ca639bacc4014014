<%@ Page Language="C#" Inherits="EvlaRix.LogTester" MasterPageFile="~/MasterPage.master" Title="Log tester" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Log tester</h1>
    <p>Writes a test error to the log.</p>
    <asp:Button ID="btnLog" runat="server" Text="Write to the log" OnClick="btnLog_Click" />
    <p><asp:Label ID="lblMessage" runat="server" /></p>
</asp:Content>
