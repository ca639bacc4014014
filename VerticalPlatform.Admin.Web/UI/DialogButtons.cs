using System;

namespace VerticalPlatform.Admin.Web.UI
{
    /// <summary>
    /// Buttons that the dialog host renders under a dialog; dialogs combine them with |.
    /// </summary>
    [Flags]
    public enum DialogButtons
    {
        None = 0,
        Ok = 1,
        OK = Ok,
        Cancel = 2,
        Save = 4,
        SaveAndContinue = 8,
        SaveAndContinueButton = SaveAndContinue,
        Close = 16,
        Custom = 32,
        OkCancel = Ok | Cancel,
        SaveCancel = Save | Cancel,
        Generic = Ok | Cancel,
        WorkFlow = SaveAndContinue | Cancel
    }
}
