<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.RapidJobQueueLog" %>
<asp:GridView ID="jobQueueLog" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="The job logged nothing.">
    <Columns>
        <asp:BoundField HeaderText="Time" DataField="Created" DataFormatString="{0:yyyy-MM-dd HH:mm:ss}" />
        <asp:BoundField HeaderText="Message" DataField="Message" />
    </Columns>
</asp:GridView>
