<%@ Page Language="C#" Inherits="EvlaRix.Platform.ApplicationSettings" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Application Settings</h1>
    <%-- The scores that the bulk e-mail scoring gives a recipient: whole numbers; the daily depreciation may have decimals. --%>
    <table class="form">
        <tr><th>Admin web site url</th><td><asp:TextBox ID="txtAdminWebsiteUrl" runat="server" /></td></tr>
        <tr><th>E-mail received</th><td><asp:TextBox ID="emailReceived" runat="server" />
            <asp:CompareValidator ID="emailReceivedValidator" runat="server" ControlToValidate="emailReceived" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="emailReceivedReqValidator" runat="server" ControlToValidate="emailReceived" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>E-mail opened</th><td><asp:TextBox ID="emailOpened" runat="server" />
            <asp:CompareValidator ID="emailOpenedValidator" runat="server" ControlToValidate="emailOpened" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="emailOpenedReqValidator" runat="server" ControlToValidate="emailOpened" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Link clicked</th><td><asp:TextBox ID="linkClicked" runat="server" />
            <asp:CompareValidator ID="linkClickedValidator" runat="server" ControlToValidate="linkClicked" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="linkClickedReqValidator" runat="server" ControlToValidate="linkClicked" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Daily depreciation</th><td><asp:TextBox ID="dailyDepreciation" runat="server" />
            <asp:RegularExpressionValidator ID="regexpName" runat="server" ControlToValidate="dailyDepreciation" ValidationExpression="^-?\d+(\.\d+)?$" ErrorMessage="Enter a number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="dailyDepreciationReqValidator" runat="server" ControlToValidate="dailyDepreciation" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Maximum score</th><td><asp:TextBox ID="maxScore" runat="server" />
            <asp:CompareValidator ID="maxScoreValidator" runat="server" ControlToValidate="maxScore" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="maxScoreReqValidator" runat="server" ControlToValidate="maxScore" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Opt-out score</th><td><asp:TextBox ID="optOutScore" runat="server" />
            <asp:CompareValidator ID="optOutScoreValidator" runat="server" ControlToValidate="optOutScore" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:CompareValidator ID="optOutScoreCompareValidator" runat="server" ControlToValidate="optOutScore" ControlToCompare="maxScore" Operator="LessThan" Type="Integer" ErrorMessage="Less than the maximum score." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="optOutScoreReqValidator" runat="server" ControlToValidate="optOutScore" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Unsubscribe request</th><td><asp:TextBox ID="unsubscribeRequestScore" runat="server" />
            <asp:CompareValidator ID="unsubscribeRequestValidator" runat="server" ControlToValidate="unsubscribeRequestScore" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="unsubscribeRequestScoreReqValidator" runat="server" ControlToValidate="unsubscribeRequestScore" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>General bounce</th><td><asp:TextBox ID="generalBounce" runat="server" />
            <asp:CompareValidator ID="generalBounceValidator" runat="server" ControlToValidate="generalBounce" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="generalBounceReqValidator" runat="server" ControlToValidate="generalBounce" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Soft bounce: general</th><td><asp:TextBox ID="softBounceGeneral" runat="server" />
            <asp:CompareValidator ID="softBounceGeneralValidator" runat="server" ControlToValidate="softBounceGeneral" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="softBounceGeneralReqValidator" runat="server" ControlToValidate="softBounceGeneral" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Soft bounce: DNS failure</th><td><asp:TextBox ID="softBounceDNSFailure" runat="server" />
            <asp:CompareValidator ID="softBounceDNSFailureValidator" runat="server" ControlToValidate="softBounceDNSFailure" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="softBounceDNSFailureReqValidator" runat="server" ControlToValidate="softBounceDNSFailure" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Soft bounce: mailbox full</th><td><asp:TextBox ID="softBounceMailFull" runat="server" />
            <asp:CompareValidator ID="softBounceMailFullValidator" runat="server" ControlToValidate="softBounceMailFull" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="softBounceMailFullReqValidator" runat="server" ControlToValidate="softBounceMailFull" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Soft bounce: message too large</th><td><asp:TextBox ID="softBounceMessageSizeTooLarge" runat="server" />
            <asp:CompareValidator ID="softBounceMessageSizeTooLargeValidator" runat="server" ControlToValidate="softBounceMessageSizeTooLarge" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="softBounceMessageSizeTooLargeReqValidator" runat="server" ControlToValidate="softBounceMessageSizeTooLarge" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Bounce without e-mail address</th><td><asp:TextBox ID="bounceNoEmail" runat="server" />
            <asp:CompareValidator ID="bounceNoEmailValidator" runat="server" ControlToValidate="bounceNoEmail" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="bounceNoEmailReqValidator" runat="server" ControlToValidate="bounceNoEmail" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Transient bounce</th><td><asp:TextBox ID="transientBounce" runat="server" />
            <asp:CompareValidator ID="transientBounceValidator" runat="server" ControlToValidate="transientBounce" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="transientBounceReqValidator" runat="server" ControlToValidate="transientBounce" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Mail block: relay denied</th><td><asp:TextBox ID="relayDenied" runat="server" />
            <asp:CompareValidator ID="relayDeniedValidator1" runat="server" ControlToValidate="relayDenied" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="relayDeniedReqValidator" runat="server" ControlToValidate="relayDenied" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Mail block: general</th><td><asp:TextBox ID="mailBlockGeneral" runat="server" />
            <asp:CompareValidator ID="mailBlockGeneralValidator" runat="server" ControlToValidate="mailBlockGeneral" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="mailBlockGeneralReqValidator" runat="server" ControlToValidate="mailBlockGeneral" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Mail block: known spammer</th><td><asp:TextBox ID="knownSpammer" runat="server" />
            <asp:CompareValidator ID="knownSpammerValidator" runat="server" ControlToValidate="knownSpammer" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="knownSpammerReqValidator" runat="server" ControlToValidate="knownSpammer" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Mail block: spam detected</th><td><asp:TextBox ID="spamDetected" runat="server" />
            <asp:CompareValidator ID="spamDetectedValidator" runat="server" ControlToValidate="spamDetected" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="spamDetectedFieldValidator" runat="server" ControlToValidate="spamDetected" ErrorMessage="Required." Display="Dynamic" /></td></tr>
        <tr><th>Challenge response</th><td><asp:TextBox ID="challengeResponse" runat="server" />
            <asp:CompareValidator ID="challengeResponseValidator" runat="server" ControlToValidate="challengeResponse" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" />
            <asp:RequiredFieldValidator ID="challengeResponseReqValidator" runat="server" ControlToValidate="challengeResponse" ErrorMessage="Required." Display="Dynamic" /></td></tr>
    </table>
    <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></p>
</asp:Content>
