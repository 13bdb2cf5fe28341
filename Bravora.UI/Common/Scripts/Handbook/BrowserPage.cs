/*
 * A Node whose Data string is serialized as the page Title and paired with a Url. Manager builds
 * handbook trees of these from folders.
 */
using System.Runtime.Serialization;

namespace Bravora.UI.Common.Scripts.Handbook
{
    [DataContract]
    public class BrowserPage : Node
    {
        [DataMember(IsRequired = true, Name = "Title")]
        public string Title
        {
            // Title and Data share one field, so setting either one changes both.
            get { return Data; }
            set { Data = value; }
        }

        [DataMember(IsRequired = true, Name = "Url")]
        public string Url;

        public BrowserPage(string title = "", string url = "")
            : base("")
        {
            this.Title = title;
            this.Url = url;
        }
    }
}
