<%@ Control Language="C#" Inherits="EvlaRix.Controls.ContentMetadataControl" %>
<table class="form">
    <tr><td>Meta Title</td><td><asp:TextBox ID="txtTitle" runat="server" Width="400" /></td></tr>
    <tr><td>Meta Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Width="400" /></td></tr>
    <tr>
        <td>Meta Keywords</td>
        <td>
            <asp:TextBox ID="txtKeywords" runat="server" Width="400" />
            <asp:RegularExpressionValidator ID="revKeywords" runat="server" ControlToValidate="txtKeywords" ValidationExpression="^[^<>]*$" ErrorMessage="Keywords can't hold &lt; or &gt;." Display="Dynamic" />
        </td>
    </tr>
</table>
