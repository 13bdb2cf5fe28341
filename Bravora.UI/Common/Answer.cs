/*
 * Pairs an answer's display text with its id in an observable object for use by view models.
 */
using GalaSoft.MvvmLight;

namespace Bravora.UI.Common
{
    class Answer : ObservableObject
    {
        public string Text { get; set; }
        public string Id { get; set; }

        public Answer(string text, string id)
        {
            Text = text;
            Id = id;
        }
    }
}
