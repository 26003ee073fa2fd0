// Stand-in for Word's automation library (Microsoft.Office.Interop.Word): Word, a host program, is not installed
// here, so creating its Application (or a Document) throws the COMException Word's absence gives; the callers'
// own fallbacks then run. The other members only let the callers compile.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    internal static class WordAbsent
    {
        // REGDB_E_CLASSNOTREG: the class is not registered.
        internal static COMException Error() => new COMException("Word is not installed", unchecked((int)0x80040154));
    }

    public class Application
    {
        public Application()
        {
            throw WordAbsent.Error();
        }

        public bool Visible { get; set; }
        public Documents Documents => throw WordAbsent.Error();
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => throw WordAbsent.Error();
    }

    public class Documents
    {
        private Documents()
        {
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform) => throw WordAbsent.Error();
    }

    public class Document
    {
        public Document()
        {
            throw WordAbsent.Error();
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks) => throw WordAbsent.Error();

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => throw WordAbsent.Error();
    }
}
