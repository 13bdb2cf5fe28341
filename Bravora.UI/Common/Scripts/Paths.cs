/*
 * Resolves the folders and files the app reads and writes, relative to a configured content root.
 * Main and TestsResultsPath fall back to default locations when the configured path is empty or
 * does not exist. They are evaluated on every read, so each derived path follows the current
 * fallback. InitializeDirectory creates the content subfolders and seeds the tests file from the
 * copy shipped beside the executable.
 */
using System;
using System.IO;

namespace Bravora.UI.Common.Scripts
{
    public static class Paths
    {
        private static readonly string DocumentsDirectoryName = "Content\\";

        /// <summary>
        /// Checked on each access. For example, an unset or missing MainContentPath gives the
        /// executable's base directory, so all content paths then point under it.
        /// </summary>
        public static string Main
        {
            get
            {
                return !string.IsNullOrEmpty(TheoryContentConfiguration.Default.MainContentPath) && Directory.Exists(TheoryContentConfiguration.Default.MainContentPath) ?
                    TheoryContentConfiguration.Default.MainContentPath : AppDomain.CurrentDomain.BaseDirectory;
            }
        }
        public static string TestsResultsPath
        {
            get
            {
                return !string.IsNullOrEmpty(TheoryContentConfiguration.Default.TestsResultsPath) && Directory.Exists(TheoryContentConfiguration.Default.TestsResultsPath) ?
                    TheoryContentConfiguration.Default.TestsResultsPath : "C:/";
            }
        }
        /// <summary>
        /// DocumentsDirectoryName ends in a backslash, so subfolder names such as Videos\\ are
        /// appended by plain concatenation before Path.Combine.
        /// </summary>
        public static string Files => Path.Combine(Main, DocumentsDirectoryName);
        public static string Video => Path.Combine(Main, DocumentsDirectoryName + "Videos\\");
        public static string Gallery => Path.Combine(Main, DocumentsDirectoryName + "Images\\");
        public static string Tutorial => Path.Combine(Main, DocumentsDirectoryName + "Tutorials\\");

        public static string TestCards => System.IO.Path.Combine(Main, DocumentsDirectoryName + "Tests\\TestCards.xml");
        public static string TestImages => System.IO.Path.Combine(Main, DocumentsDirectoryName + "Tests\\Images\\");
        /// <summary>
        /// Always under the executable's folder, unlike TestCards. It stays the source copy even
        /// when Main points elsewhere.
        /// </summary>
        public static string TestCardsBase => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DocumentsDirectoryName + "Tests\\TestCards.xml");

        public static void InitializeDirectory()
        {
            if (!Directory.Exists(Files))
            {
                Directory.CreateDirectory(Files);
            }
            if (!Directory.Exists(Gallery))
            {
                Directory.CreateDirectory(Gallery);
            }
            if (!Directory.Exists(Tutorial))
            {
                Directory.CreateDirectory(Tutorial);
            }
            if (!Directory.Exists(Video))
            {
                Directory.CreateDirectory(Video);
            }
            if (!Directory.Exists(TestsResultsPath))
            {
                Directory.CreateDirectory(TestsResultsPath);
            }
            // The shipped test file is copied whenever the content folder lacks it.
            if (!File.Exists(TestCards))
            {
                // The Tests folder is created first because File.Copy does not create directories.
                // The copy throws if the base file is missing.
                Directory.CreateDirectory(Path.GetDirectoryName(TestCards));
                File.Copy(TestCardsBase, TestCards);
            }
        }

        /// <summary>
        /// Absolute paths to the volume icons in the executable's Style/Png folder, computed once
        /// when the class is first used.
        /// </summary>
        public static class Images
        {
            public static string VolumeOff = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Style/Png/volume_off.png");
            public static string Volume1 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Style/Png/volume_1.png");
            public static string Volume2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Style/Png/volume_2.png");
            public static string Volume3 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Style/Png/volume_3.png");
        }
    }
}
