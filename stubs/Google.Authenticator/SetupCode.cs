// Stand-in for Google.Authenticator.SetupCode (the Google.Authenticator package, not served):
// what GenerateSetupCode hands back, with the members that src/ reads.
namespace Google.Authenticator
{
    public class SetupCode
    {
        public SetupCode(string account, string manualEntryKey, string qrCodeSetupImageUrl)
        {
            Account = account;
            ManualEntryKey = manualEntryKey;
            QrCodeSetupImageUrl = qrCodeSetupImageUrl;
        }

        public string Account { get; private set; }

        public string ManualEntryKey { get; private set; }

        public string QrCodeSetupImageUrl { get; private set; }
    }
}
