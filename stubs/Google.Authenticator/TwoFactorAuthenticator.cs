// Stand-in for Google.Authenticator.TwoFactorAuthenticator (the Google.Authenticator package, not served):
// the members that src/ calls, handing on to Otp.NET (TOTP) and QRCoder (the QR image).
using System;
using System.Globalization;
using System.Text;
using OtpNet;
using QRCoder;

namespace Google.Authenticator
{
    public class TwoFactorAuthenticator
    {
        // The package's default: codes up to five minutes either side of now are taken.
        private static readonly TimeSpan DefaultClockDriftTolerance = TimeSpan.FromMinutes(5);
        private const int StepSeconds = 30;

        public SetupCode GenerateSetupCode(string issuer, string accountTitleNoSpaces, string accountSecretKey, bool secretIsBase32, int qrPixelsPerModule = 3)
        {
            byte[] key = KeyBytes(accountSecretKey, secretIsBase32);
            string encodedSecret = Base32Encoding.ToString(key).TrimEnd('=');
            // Here only spaces go and null becomes empty; the package strips all whitespace and
            // throws on a blank title.
            string account = (accountTitleNoSpaces ?? string.Empty).Replace(" ", string.Empty);
            string provisionUrl = string.Format(
                CultureInfo.InvariantCulture,
                "otpauth://totp/{0}:{1}?secret={2}&issuer={0}",
                Uri.EscapeDataString(issuer ?? string.Empty),
                Uri.EscapeDataString(account),
                encodedSecret);

            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(provisionUrl, QRCodeGenerator.ECCLevel.Q))
            {
                byte[] png = new PngByteQRCode(data).GetGraphic(qrPixelsPerModule);
                string imageUrl = "data:image/png;base64," + Convert.ToBase64String(png);
                return new SetupCode(account, encodedSecret, imageUrl);
            }
        }

        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient)
        {
            // Gives false for a null or empty secret, where the package throws on a null secret.
            if (string.IsNullOrEmpty(accountSecretKey) || string.IsNullOrEmpty(twoFactorCodeFromClient))
            {
                return false;
            }

            int steps = (int)(DefaultClockDriftTolerance.TotalSeconds / StepSeconds);
            Totp totp = new Totp(KeyBytes(accountSecretKey, false), StepSeconds);
            long matchedStep;
            return totp.VerifyTotp(twoFactorCodeFromClient.Trim(), out matchedStep, new VerificationWindow(steps, steps));
        }

        private static byte[] KeyBytes(string secret, bool secretIsBase32)
        {
            return secretIsBase32 ? Base32Encoding.ToBytes(secret) : Encoding.UTF8.GetBytes(secret ?? string.Empty);
        }
    }
}
