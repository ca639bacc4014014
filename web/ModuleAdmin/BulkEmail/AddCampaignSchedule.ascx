<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.AddCampaignSchedule" %>
<p><asp:RadioButtonList ID="rblCampaignScheduleType" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rblCampaignScheduleType_SelectedIndexChanged">
    <asp:ListItem Value="1" Text="Once" Selected="True" /><asp:ListItem Value="2" Text="Daily" /><asp:ListItem Value="3" Text="Weekly" /><asp:ListItem Value="4" Text="Monthly" />
</asp:RadioButtonList></p>
<asp:MultiView ID="mvCampaignSchedule" runat="server">
    <asp:View ID="viewOnetimeSchedule" runat="server">
        <p>Date (yyyy/MM/dd) <asp:TextBox ID="txtDate" runat="server" />
            <asp:RequiredFieldValidator ID="rfvDate" runat="server" ControlToValidate="txtDate" ErrorMessage="Enter the date." Display="Dynamic" /></p>
    </asp:View>
    <asp:View ID="vwCampaignDailySchedule" runat="server">
        <p>Every <asp:TextBox ID="txtDailyRecurringPeriod" runat="server" Columns="3" Text="1" /> day(s)
            <asp:RequiredFieldValidator ID="rfvDailyRecurringPeriod" runat="server" ControlToValidate="txtDailyRecurringPeriod" ErrorMessage="Enter the days." Display="Dynamic" />
            <asp:CompareValidator ID="cvDailyRecurringPeriod" runat="server" ControlToValidate="txtDailyRecurringPeriod" Operator="GreaterThan" ValueToCompare="0" Type="Integer" ErrorMessage="A number of days." Display="Dynamic" /></p>
    </asp:View>
    <asp:View ID="vwWeeklySchedule" runat="server">
        <p>Every <asp:TextBox ID="txtWeeklyRecurringPeriod" runat="server" Columns="3" Text="1" /> week(s) on
            <asp:DropDownList ID="ddlDayOfWeek" runat="server"><asp:ListItem Value="1" Text="Monday" /><asp:ListItem Value="2" Text="Tuesday" /><asp:ListItem Value="3" Text="Wednesday" /><asp:ListItem Value="4" Text="Thursday" /><asp:ListItem Value="5" Text="Friday" /><asp:ListItem Value="6" Text="Saturday" /><asp:ListItem Value="0" Text="Sunday" /></asp:DropDownList>
            <asp:RequiredFieldValidator ID="rfvWeeksWeeklySchedule" runat="server" ControlToValidate="txtWeeklyRecurringPeriod" ErrorMessage="Enter the weeks." Display="Dynamic" />
            <asp:CompareValidator ID="cvWeeklyRecurringPeriod" runat="server" ControlToValidate="txtWeeklyRecurringPeriod" Operator="GreaterThan" ValueToCompare="0" Type="Integer" ErrorMessage="A number of weeks." Display="Dynamic" /></p>
    </asp:View>
    <asp:View ID="vwMonthlySchedule" runat="server">
        <p>Every <asp:TextBox ID="txtMonthlyRecurringPeriod" runat="server" Columns="3" Text="1" /> month(s) on day <asp:DropDownList ID="ddlDayOfMonth" runat="server" />
            <asp:RequiredFieldValidator ID="rfvRecurringMonths" runat="server" ControlToValidate="txtMonthlyRecurringPeriod" ErrorMessage="Enter the months." Display="Dynamic" />
            <asp:CompareValidator ID="cvMonthlyRecurringPeriod" runat="server" ControlToValidate="txtMonthlyRecurringPeriod" Operator="GreaterThan" ValueToCompare="0" Type="Integer" ErrorMessage="A number of months." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="rfvDayOfMonth" runat="server" ControlToValidate="ddlDayOfMonth" ErrorMessage="Choose the day." Display="Dynamic" /></p>
    </asp:View>
</asp:MultiView>
<p>At <asp:DropDownList ID="ddlHour" runat="server"><asp:ListItem Value="1" Text="01" /><asp:ListItem Value="2" Text="02" /><asp:ListItem Value="3" Text="03" /><asp:ListItem Value="4" Text="04" /><asp:ListItem Value="5" Text="05" /><asp:ListItem Value="6" Text="06" /><asp:ListItem Value="7" Text="07" /><asp:ListItem Value="8" Text="08" /><asp:ListItem Value="9" Text="09" /><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="11" Text="11" /><asp:ListItem Value="12" Text="12" /></asp:DropDownList><asp:Label ID="lblTimeSeparator" runat="server" Text=":" /><asp:DropDownList ID="ddlMinute" runat="server"><asp:ListItem Value="0" Text="00" /><asp:ListItem Value="5" Text="05" /><asp:ListItem Value="10" Text="10" /><asp:ListItem Value="15" Text="15" /><asp:ListItem Value="20" Text="20" /><asp:ListItem Value="25" Text="25" /><asp:ListItem Value="30" Text="30" /><asp:ListItem Value="35" Text="35" /><asp:ListItem Value="40" Text="40" /><asp:ListItem Value="45" Text="45" /><asp:ListItem Value="50" Text="50" /><asp:ListItem Value="55" Text="55" /></asp:DropDownList>
    <asp:DropDownList ID="ddlTime" runat="server"><asp:ListItem Value="AM" Text="AM" /><asp:ListItem Value="PM" Text="PM" /></asp:DropDownList>
    <%-- The default of a new schedule, a Windows time zone id; evlarix.sh start makes it resolve (TZDIR). --%>
    <asp:DropDownList ID="ddlTimeZone" runat="server"><asp:ListItem Value="Pacific Standard Time" Text="(UTC-08:00) Pacific Time (US &amp; Canada)" /></asp:DropDownList></p>
<p><asp:Label ID="lblStartDate" runat="server" Text="Start date (yyyy/MM/dd)" /> <asp:TextBox ID="txtStartDate" runat="server" />
    <asp:RequiredFieldValidator ID="rfvStartDate" runat="server" ControlToValidate="txtStartDate" ErrorMessage="Enter the start date." Display="Dynamic" />
    <asp:Label ID="lblEndDate" runat="server" Text="End date (yyyy/MM/dd)" /> <asp:TextBox ID="txtEndDate" runat="server" />
    <asp:RequiredFieldValidator ID="rfvEndDate" runat="server" ControlToValidate="txtEndDate" ErrorMessage="Enter the end date." Display="Dynamic" /></p>
