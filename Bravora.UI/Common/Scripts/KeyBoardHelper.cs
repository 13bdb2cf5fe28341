/*
 * Shows the touch keyboard by starting its program from a fixed path, and hides it by killing the
 * first running process named TabTip. A flag records the state assumed after each call.
 */
using System;
using System.Diagnostics;

namespace Bravora.UI.Common.Scripts
{
    public static class KeyBoardHelper
    {
        public static bool IsKeyboardShown = false;
        public static void ShowKeyBoard()
        {
            // Failures are swallowed, so the flag is set only when the start succeeds.
            try
            {
                Process.Start("C:\\Program Files\\Common Files\\microsoft shared\\ink\\tabtip.exe");
                IsKeyboardShown = true;
            }
            catch (Exception)
            {
            }
        }
        public static void HideKeyBoard()
        {
            try
            {
                // Only the first match is killed, and the flag is cleared only then.
                Process[] proc = Process.GetProcesses();
                for (int i = 0; i < proc.Length; i++)
                {
                    if (proc[i].ProcessName == "TabTip")
                    {
                        proc[i].Kill();
                        IsKeyboardShown = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
