<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Lead.LeadSchedule" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Lead schedule</h1>
    <p>The site's verified leads go to their vendors at each chosen hour of each chosen weekday.</p>
    <table class="form">
        <tr><th>Weekdays</th><td><asp:ListBox ID="lbWeekday" runat="server" SelectionMode="Multiple" Rows="7" /></td></tr>
        <tr><th>Times</th><td><asp:ListBox ID="lbTime" runat="server" SelectionMode="Multiple" Rows="8" /></td></tr>
    </table>
    <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></p>
</asp:Content>
