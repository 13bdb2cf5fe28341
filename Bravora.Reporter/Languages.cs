/*
 * Holds the localised interface strings for one language. MainWindow.ChangeLocalisation fills it
 * by deserialising LanguageDictionary.json. Property names must match the keys in that file, which
 * Json.NET matches case-insensitively by default. A key absent from the file leaves its property
 * null, so a new string needs both a property here and a matching key under both the ru and the
 * eng objects. The grouping comments name the screen or page for each group.
 */
namespace Bravora.Reporter
{
    public class Languages
    {
        
        /// <summary>
        /// Heading text placed above each ventilation chart by FillHtml.AddCharts.
        /// </summary>
        public string VentilationData { get; set; }
        /// <summary>
        /// Heading text placed above each compression chart by FillHtml.AddCharts.
        /// </summary>
        public string CompressionData { get; set; }
        public string Time { get; set; }
        public string Logo { get; set; }
        public string Browse { get; set; }


        //Confidentiality.xaml

        public string FullName { get; set; }
        public string ErrorSaving { get; set; }
        public string EnterName { get; set; }

        //ExistingStudant.xaml

        public string SelectExistingDirectory { get; set; }
        public string Question { get; set; }
        public string ChooseAnswer { get; set; }
        public string NoFilesFound { get; set; }
        public string TheSubjectNotFound { get; set; }
        public string Evaluation { get; set; }
        public string FileName { get; set; }

        //Main menu.xaml

        public string Questions { get; set; }
        public string ClassOverview { get; set; }
        public string VideoLessons { get; set; }
        public string Gallery { get; set; }
        public string Testing { get; set; }
        public string Textbook { get; set; }
        public string SelectTheme { get; set; }

        //MaterialsTesting.xaml

        public string TestResults { get; set; }
        public string CorrectAnswers { get; set; }

        //ProtocolSelection.xaml

        public string ClassCPR { get; set; }
        public string ChooseDummy { get; set; }
        public string LastLentilation { get; set; }
        public string CompressionPerMinute { get; set; }

        //ProtocolStart.xaml

        public string Theory { get; set; }
        public string Practice { get; set; }


        public string Efficiency { get; set; }
        public string StartExam { get; set; }
        public string Stop { get; set; }
        public string Default { get; set; }
        public string Calibration { get; set; }
        public string EffectiveDepthOfCompression { get; set; }
        public string EffectiveCompletion { get; set; }
        public string EffectiveCompressionRate { get; set; }
        public string EffectiveVolumeOfVentilation { get; set; }
        public string ExamTime { get; set; }
        public string Connectivity { get; set; }
        public string History { get; set; }
        public string Training { get; set; }
        public string Settings { get; set; }



        public string Student { get; set; }
        public string Group { get; set; }



        //Pages/Result.html
        public string Sec { get; set; }
        public string Min { get; set; }
        public string Mm { get; set; }
        public string Ml { get; set; }
        public string FullIssue { get; set; }


        public string CorrectDepth { get; set; }
        public string Pace { get; set; }
        public string AverageVolume { get; set; }
        public string Ventilation { get; set; }
        public string Amount { get; set; }
        public string Back { get; set; }

        //Pages/Table.html

        public string Exam { get; set; }
        public string Compression { get; set; }
        public string IVL { get; set; }
        public string FlowFraction { get; set; }
        public string Total { get; set; }

        //protocol.html

        public string SessionTimer { get; set; }
        public string BloodCirculation { get; set; }
        public string CyclesCPR { get; set; }
        public string RightHandPosition { get; set; }
        public string Session { get; set; }

        public string AverageDepth { get; set; }

        //DummyConnectionWindow
        public string DummySelectionText { get; set; }
        public string DummySelectionUpdate { get; set; }
        public string DummySelectionSelect { get; set; }
        public string DummySelectionConnectionStatus { get; set; }

        //TrainingWindow

        public string Dummy { get; set; }
        public string ConnectionStatus { get; set; }
        public string Connection { get; set; }
        public string DummyNotAlived { get; set; }
        public string DummyAlived { get; set; }


        //SessionHistoryWindow
        public string Show { get; set; }
        public string Delete { get; set; }
        /// <summary>
        /// Label for the print button, set when MainWindow opens.
        /// </summary>
        public string Printing { get; set; }
        public string OnceAgain { get; set; }
        public string ToBegin { get; set; }
        public string Save { get; set; }
        /// <summary>
        /// Label for the close button, set when MainWindow opens.
        /// </summary>
        public string Cancel { get; set; }

        



    }
}
