// Stand-in for the device's native "rate this app" dialog: prints the dialog and reports it closed
// at once, not rated, unless a test has called RateNextDialog().
using System;

public static class NativeRateDialog
{
    private static bool rateNext;

    /// <summary>Shows the dialog; onClosed(rated) is called at once.</summary>
    public static void Show(string title, string message, Action<bool> onClosed)
    {
        bool rated = rateNext;
        rateNext = false;
        Console.Error.WriteLine("[NativeRateDialog] \"" + title + "\" \"" + message + "\": " + (rated ? "rated" : "closed"));
        onClosed?.Invoke(rated);
    }

    /// <summary>Test hook: the next dialog is answered "rated".</summary>
    public static void RateNextDialog()
    {
        rateNext = true;
    }
}
