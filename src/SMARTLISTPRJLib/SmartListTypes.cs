namespace SMARTLISTPRJLib
{
    /// <summary>The smart list's row header cell (the list control itself is native).</summary>
    [System.Runtime.InteropServices.Guid("91FF3BB0-900A-4BFB-9237-14BEEF86E9A3")]
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface RowHeaderCell
    {
    }

    /// <summary>A column of the smart list.</summary>
    [System.Runtime.InteropServices.Guid("91FF3BB0-900A-4BFB-9237-14BEEF86E9A4")]
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface Column
    {
    }

    /// <summary>The set of objects selected in the smart list.</summary>
    [System.Runtime.InteropServices.Guid("91FF3BB0-900A-4BFB-9237-14BEEF86E9A5")]
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface ObjectSet
    {
    }
}
