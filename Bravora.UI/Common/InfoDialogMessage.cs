/*
 * Carries the text that the main window shows in its info dialog.
 */
namespace Bravora.UI.Common
{
    class InfoDialogMessage
    {
        public string Message { get; }

        public InfoDialogMessage(string message)
        {
            Message = message;
        }
    }
}
