/*
 * Plain data holder for a paragraph entry: two kind flags, a header and a path.
 */
namespace Bravora.UI.Common.Scripts
{
    public class Paragraph
    {
        public bool IsHead { get; set; }
        public bool IsChapter { get; set; }
        public string Header { get; set; }
        public string Path { get; set; }
    }
}
