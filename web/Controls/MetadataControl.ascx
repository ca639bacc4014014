<%@ Control Language="C#" Inherits="EvlaRix.Controls.MetadataControl" %>
<table class="form">
    <tr>
        <td>Title</td>
        <td><asp:TextBox ID="txtTitle" runat="server" Width="400" /></td>
    </tr>
    <tr>
        <td>Description</td>
        <td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Width="400" /></td>
    </tr>
    <tr>
        <td>Keywords</td>
        <td>
            <asp:TextBox ID="txtKeywords" runat="server" Width="400" />
            <asp:RegularExpressionValidator ID="revKeywords" runat="server" ControlToValidate="txtKeywords" ValidationExpression="^[^<>]*$" ErrorMessage="Keywords can't hold &lt; or &gt;." Display="Dynamic" />
        </td>
    </tr>
</table>
<div id="dvCustomTags" runat="server">
    <p>Robots: <asp:DropDownList ID="ddlRobots" runat="server" /></p>
    <p>Pages:</p>
    <asp:CheckBoxList ID="checkBoxListPageNames" runat="server" />
</div>
