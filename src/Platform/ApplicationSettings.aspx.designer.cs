namespace EvlaRix.Platform
{
    public partial class ApplicationSettings
    {
        protected global::System.Web.UI.WebControls.TextBox txtAdminWebsiteUrl;
        protected global::System.Web.UI.WebControls.TextBox emailReceived;
        protected global::System.Web.UI.WebControls.CompareValidator emailReceivedValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator emailReceivedReqValidator;
        protected global::System.Web.UI.WebControls.TextBox emailOpened;
        protected global::System.Web.UI.WebControls.CompareValidator emailOpenedValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator emailOpenedReqValidator;
        protected global::System.Web.UI.WebControls.TextBox linkClicked;
        protected global::System.Web.UI.WebControls.CompareValidator linkClickedValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator linkClickedReqValidator;
        protected global::System.Web.UI.WebControls.TextBox dailyDepreciation;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator regexpName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator dailyDepreciationReqValidator;
        protected global::System.Web.UI.WebControls.TextBox maxScore;
        protected global::System.Web.UI.WebControls.CompareValidator maxScoreValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator maxScoreReqValidator;
        protected global::System.Web.UI.WebControls.TextBox optOutScore;
        protected global::System.Web.UI.WebControls.CompareValidator optOutScoreValidator;
        protected global::System.Web.UI.WebControls.CompareValidator optOutScoreCompareValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator optOutScoreReqValidator;
        protected global::System.Web.UI.WebControls.TextBox unsubscribeRequestScore;
        protected global::System.Web.UI.WebControls.CompareValidator unsubscribeRequestValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator unsubscribeRequestScoreReqValidator;
        protected global::System.Web.UI.WebControls.TextBox generalBounce;
        protected global::System.Web.UI.WebControls.CompareValidator generalBounceValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator generalBounceReqValidator;
        protected global::System.Web.UI.WebControls.TextBox softBounceGeneral;
        protected global::System.Web.UI.WebControls.CompareValidator softBounceGeneralValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator softBounceGeneralReqValidator;
        protected global::System.Web.UI.WebControls.TextBox softBounceDNSFailure;
        protected global::System.Web.UI.WebControls.CompareValidator softBounceDNSFailureValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator softBounceDNSFailureReqValidator;
        protected global::System.Web.UI.WebControls.TextBox softBounceMailFull;
        protected global::System.Web.UI.WebControls.CompareValidator softBounceMailFullValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator softBounceMailFullReqValidator;
        protected global::System.Web.UI.WebControls.TextBox softBounceMessageSizeTooLarge;
        protected global::System.Web.UI.WebControls.CompareValidator softBounceMessageSizeTooLargeValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator softBounceMessageSizeTooLargeReqValidator;
        protected global::System.Web.UI.WebControls.TextBox bounceNoEmail;
        protected global::System.Web.UI.WebControls.CompareValidator bounceNoEmailValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator bounceNoEmailReqValidator;
        protected global::System.Web.UI.WebControls.TextBox transientBounce;
        protected global::System.Web.UI.WebControls.CompareValidator transientBounceValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator transientBounceReqValidator;
        protected global::System.Web.UI.WebControls.TextBox relayDenied;
        protected global::System.Web.UI.WebControls.CompareValidator relayDeniedValidator1;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator relayDeniedReqValidator;
        protected global::System.Web.UI.WebControls.TextBox mailBlockGeneral;
        protected global::System.Web.UI.WebControls.CompareValidator mailBlockGeneralValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator mailBlockGeneralReqValidator;
        protected global::System.Web.UI.WebControls.TextBox knownSpammer;
        protected global::System.Web.UI.WebControls.CompareValidator knownSpammerValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator knownSpammerReqValidator;
        protected global::System.Web.UI.WebControls.TextBox spamDetected;
        protected global::System.Web.UI.WebControls.CompareValidator spamDetectedValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator spamDetectedFieldValidator;
        protected global::System.Web.UI.WebControls.TextBox challengeResponse;
        protected global::System.Web.UI.WebControls.CompareValidator challengeResponseValidator;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator challengeResponseReqValidator;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
