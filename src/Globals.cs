/// <summary>
/// Hands the one loaded add-in to the rest of the code, as VSTO's generated Globals class does.
/// ThisAddIn.Initialize sets it.
/// </summary>
internal sealed partial class Globals
{
    private Globals()
    {
    }

    internal static DalroTix.ThisAddIn ThisAddIn { get; set; }
}
