/*
 * The four practice menu entries: training, exam, archive and settings.
 */
namespace Bravora.UI.ViewModels
{
    public enum EPracticeMenu
    {
        Training,
        Exam,
        Archive,
        Settings
    }
}
