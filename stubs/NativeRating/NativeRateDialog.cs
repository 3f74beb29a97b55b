// Stand-in for the device's native "rate this app" dialog: prints the dialog and reports it closed
// at once, not rated.
using System;

public static class NativeRateDialog
{
    /// <summary>Shows the dialog; onClosed(rated) is called at once.</summary>
    public static void Show(string title, string message, Action<bool> onClosed)
    {
        Console.Error.WriteLine("[NativeRateDialog] \"" + title + "\" \"" + message + "\": closed");
        onClosed?.Invoke(false);
    }
}
