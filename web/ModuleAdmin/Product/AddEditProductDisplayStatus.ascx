<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddEditProductDisplayStatus" %>
<table class="form">
    <tr><td>Start Date (MM/dd/yyyy)</td><td><asp:TextBox ID="txtStartDate" runat="server" /></td></tr>
    <tr><td>End Date (MM/dd/yyyy)</td><td><asp:TextBox ID="txtEndDate" runat="server" /></td></tr>
    <tr><td>New Rank</td><td><asp:DropDownList ID="ddlNewRank" runat="server" /></td></tr>
    <tr><td>Search Rank</td><td><asp:TextBox ID="txtSearchRank" runat="server" />
        <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtSearchRank" Type="Double" MinimumValue="0" MaximumValue="1000000" ErrorMessage="Enter a search rank from 0." Display="Dynamic" /></td></tr>
</table>
