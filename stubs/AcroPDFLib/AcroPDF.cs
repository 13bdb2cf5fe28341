// Stand-in for the Acrobat PDF control's interop assembly: the document a browser shows when Acrobat displays a
// PDF in it. Only what Printer.PrintHtml calls. Without Acrobat no document is of this type.
namespace AcroPDFLib
{
    public interface AcroPDF
    {
        void Print();
    }
}
