/*
 * Two fixed sets of interface text, Russian and English, are built from object initializers,
 * mirrored to a JSON file beside the executable, and read back with Newtonsoft.Json the first time
 * text is requested. getInstance is the only entry point. Its first call fills the static field,
 * and every call then picks the ru or eng set from the current CoreConfiguration.Default.Language.
 * The property names of Language are the keys inside each of the two sets in the file, so the
 * defaults, the file and the class must all use the same spelling. Each call returns the same
 * shared Language object, and its setters are public, so an assignment made by one caller is seen
 * by every later caller.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Bravora.Core.Configuration;
namespace Bravora.UI.Common
{
    /// <summary>
    /// Loads interface text once per process and returns the set for the configured language.
    /// </summary>
    public class LanguageLocalisation
    {
        /// <summary>
        /// Holds both language sets for the rest of the process. It starts as null, and once
        /// getInstance assigns it nothing in this class sets it back to null. It first holds the
        /// built-in defaults and is then replaced by whatever the JSON file deserializes to.
        /// </summary>
        private static LanguagesDictionary uniqueInstance = null;
        /// <summary>
        /// The private constructor means this class is never instantiated; all use goes through the
        /// static getInstance.
        /// </summary>
        private LanguageLocalisation()
        {
        }

        /// <summary>
        /// On the first call this writes LanguageDictionary.json next to the executable from the
        /// built-in text if the file is missing, then reads the file back. Edits in that file
        /// therefore replace the built-in strings. The file is read only once, so later edits need
        /// a restart. Where the folder may not be written, the built-in text is used.
        /// </summary>
        public static Language getInstance()
        {
            // The load runs only while the field is null. The field is assigned before any file
            // access, so if a later step throws, the field already holds the built-in defaults.
            // Every following call then skips loading and returns those defaults instead of
            // retrying the file.
            if (uniqueInstance == null)
            {
                // The defaults are created before the file is touched for two reasons: they are
                // what gets serialized when the file is missing, and they remain the result when
                // the file is absent and cannot be created.
                uniqueInstance = new LanguagesDictionary();

                // The path is built from the application's base directory rather than the working
                // directory, so the same file is used whichever folder the program is launched
                // from. The separator is a hard-coded backslash joined by string concatenation.
                string path = AppDomain.CurrentDomain.BaseDirectory + "\\LanguageDictionary.json";

                // An existing file is never overwritten, so hand edits survive restarts. It also
                // means that properties added to Language later are not written into a file that
                // already exists.
                if (!File.Exists(path))
                {
                    // Only UnauthorizedAccessException is caught. Any other failure while writing,
                    // such as an IOException, leaves getInstance with that exception. Because the
                    // field already holds the defaults, the next call returns the built-in text.
                    try
                    {
                        // The serialized object has the top-level keys ru and eng, and each holds
                        // every Language property. A property that neither initializer assigns is
                        // written as null. Indented output keeps the file readable for hand
                        // editing.
                        File.WriteAllText(path, JsonConvert.SerializeObject(uniqueInstance, Formatting.Indented));
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // A folder the user may not write to: the built-in text stays.
                    }
                }

                // The result comes from the file whenever it exists, even right after the defaults
                // were written.
                if (File.Exists(path))
                    uniqueInstance = JsonConvert.DeserializeObject<LanguagesDictionary>(File.ReadAllText(path));  
            }

            // The language is checked on every call, so a change in CoreConfiguration shows on the
            // next call without rereading the file. Only "RU" selects Russian; any other value,
            // null included, gives English.
            if (CoreConfiguration.Default.Language == "RU")
                return uniqueInstance.ru;
            else
                return uniqueInstance.eng;
        }
    }

    /// <summary>
    /// Built-in defaults. The public fields ru and eng become the top-level keys of the JSON file.
    /// </summary>
    class LanguagesDictionary
    {
        /// <summary>
        /// Every property set here should also be set in eng, or that text is null in English.
        /// </summary>
        public Language ru = new Language()
        {
            DummySelectionText = "Выберите манекены для прохождения обучения",
            DummySelectionUpdate = "Обновить",
            DummySelectionSelect = "Продолжить",
            DummySelectionConnectionStatus = "подключен",
            Dummy = "Манекен",
            DummyType = "Тип манекена",
            ConnectionStatus = "Ошибка сети",
            DummyNotAlived = "Манекен не оживлен",
            DummyAlived = "Манекен оживлен",
            Show = "Показать",
            Delete = "Удалить",
            Printing = "Печать",
            OnceAgain = "Заново",
            ToBegin = "Начать",
            Save = "Сохранить",
            Cancel = "Отмена",
            Efficiency = "Эффективность СЛР",
            Compression = "Компрессия",
            IVL = "ИВЛ",
            FlowFraction = "Фракция потока",
            Total = "общая",
            SessionTimer = "таймер сессии",
            BloodCirculation = "отсутствие кровообращения",
            CyclesCPR = "циклы СЛР",
            RightHandPosition = "правильное положение рук",
            Session = "Сессия",
            AverageDepth = "Средняя глубина:",
            FullIssue = "полный выпуск",
            CorrectDepth = "корректная глубина",
            Pace = "темп",
            AverageVolume = "Средний объем",
            Ventilation = "Вентиляция",
            Amount = "объем",
            Back = "Назад",
            Exam = "Экзамен",
            Connectivity = "Подключение",
            History = "История",
            Training = "Обучение",
            Settings = "Настройки",
            Student = "Студент",
            Group = "Группа",
            Sec = "сек",
            Min = "мин",
            Mm = "мм",
            Ml = "мл",
            StartExam = "Начать экзамен",
            Stop = "Остановить",
            Default = "По умолчанию",
            Calibration = "Калибровка",
            EffectiveDepthOfCompression = "Эффективная глубина компрессии",
            EffectiveCompletion = "Эффективная полнота выпуска",
            EffectiveCompressionRate = "Эффективный темп компрессии",
            EffectiveVolumeOfVentilation = "Эффективный объем вентиляции",
            ExamTime = "Время экзамена",
            Practice = "Практика",
            Theory = "Теория",
            CompressionPerMinute = "компрессии в минуту",
            LastLentilation = "последняя вентиляция (мл)",
            ChooseDummy = "Выберите манекен",
            ClassCPR = "Класс СЛР",
            ClassOverview = "Обзор класса",
            VideoLessons = "Видеоуроки",
            Gallery = "Галерея",
            Testing = "Тестирование",
            TestingResultsFolder = "Папка с результатами тестов",
            Textbook = "Учебник",
            SelectTheme = "Выберите тему",
            TestResults = "Результаты тестирования",
            CorrectAnswers = "Правильных ответов",
            Questions = "Вопросов",
            FileName = "Название файла",
            Evaluation = "Оценка",
            NoFilesFound = "Файлы не найдены!",
            TheSubjectNotFound = "Тема не найдена!",
            ChooseAnswer = "Выберите ответ!",
            Question = "Вопрос",
            SelectExistingDirectory = "Выберите существующую директорию для сохранения результатов в настройках!",
            EnterName = "Введите имя!",
            ErrorSaving = "Ошибка сохранения результатов теста!",
            FullName = "ФИО",
            Browse = "Обзор",
            Logo = "ТРЕНАЖЕР ПОСТРАДАВШЕГО ДЛЯ ОТРАБОТКИ СЕРДЕЧНО-ЛЕГОЧНОЙ РЕАНИМАЦИИ",
            VentilationData = "Данные вентиляции",
            CompressionData = "Данные компрессии",
            Time = "Время",
            EscFromZoom = "Для выхода нажмите Esc",
            FolderSaved = "Директория сохранена!",
            FolderSelectionError = "Выберите существующую директорию!",
            Answer = "Далее",
            StudentName = "Имя тестируемого",
            TimeElapsed = "Время выполнения (мин.)",
            Theme = "Тема",
            ResultsSavingSuccess = "Успешное сохранение результатов.",
            View = "Просмотр",
            PrintUnsavedData = "Сначала сохраните результаты.",
            PrintUnselectedImage = "Сначала выберите изображение.",
            PrintUnselectedDoc = "Сначала выберите документ.",
            DeleteSessionRequest = "Вы действительно хотите удалить данные сессии?",
            VentilationRate = "Скорость вдоха",
            Mls = "с",
            Apply = "ОК",
            LanguageSwitch = "English",
            Loading = "Загрузка..."
        };

        /// <summary>
        /// This is the English counterpart of ru and assigns the same properties. In each set,
        /// LanguageSwitch holds the name of the other language, so a control bound to it shows the
        /// language the user would switch to.
        /// </summary>
        public Language eng = new Language()
        {
            DummySelectionText = "Select simulators for training",
            DummySelectionUpdate = "Update",
            DummySelectionSelect = "Continue",
            DummySelectionConnectionStatus = "Connected",
            Dummy = "Simulator",
            DummyType = "Dummy type",
            ConnectionStatus = "Network error",
            DummyNotAlived = "Patient is not resuscitated",
            DummyAlived = "Patient is resuscitated",
            Show = "Show",
            Delete = "Delete",
            Printing = "Print",
            OnceAgain = "Restart",
            ToBegin = "Start",
            Save = "Save",
            Cancel = "Cancel",
            Efficiency = "Effectiveness of CPR",
            Compression = "Compression",
            IVL = "ALV",
            FlowFraction = "Flow fraction",
            Total = "Total",
            SessionTimer = "Session timer",
            BloodCirculation = "No blood circulation",
            CyclesCPR = "CPR cycles",
            RightHandPosition = "Correct arm position",
            Session = "Session",
            AverageDepth = "Average depth:",
            FullIssue = "Complete release",
            CorrectDepth = "Correct depth",
            Pace = "Tempo",
            AverageVolume = "Average volume",
            Ventilation = "Ventilation",
            Amount = "Volume",
            Back = "Back",
            Exam = "Test",
            Connectivity = "Connection",
            History = "History",
            Training = "Training",
            Settings = "Settings",
            Student = "Student",
            Group = "Group",
            Sec = "sec",
            Min = "Min",
            Mm = "mm",
            Ml = "Ml",
            StartExam = "Start the test",
            Stop = "Stop",
            Default = "By default",
            Calibration = "Calibration",
            EffectiveDepthOfCompression = "Effective compression depth",
            EffectiveCompletion = "Effective complete release",
            EffectiveCompressionRate = "Effective compression ratio",
            EffectiveVolumeOfVentilation = "Effective ventilation capacity",
            ExamTime = "Test running time",
            Practice = "Practice",
            Theory = "Theory",
            CompressionPerMinute = "Compressions per minute",
            LastLentilation = "Last ventilation(ml)",
            ChooseDummy = "Choose the simulator",
            ClassCPR = "CPR class",
            ClassOverview = "The class review",
            VideoLessons = "Video lessons",
            Gallery = "Gallery",
            Testing = "Test",
            TestingResultsFolder = "Test results folder",
            Textbook = "Workbook",
            SelectTheme = "Choose the subject",
            TestResults = "Test results",
            CorrectAnswers = "Correct answers",
            Questions = "Questions",
            FileName = "File name",
            Evaluation = "Rate",
            NoFilesFound = "File not found!",
            TheSubjectNotFound = "Subject not found!",
            ChooseAnswer = "Choose the correct answer!",
            Question = "Question",
            SelectExistingDirectory = "Select the file directory in the settings  to save the results!",
            EnterName = "Enter your name!",
            ErrorSaving = "Error saving test results!",
            FullName = "Full name",
            Browse = "Review",
            Logo = "CARDIOPULMONARY RESUSCITATION SIMULATOR",
            VentilationData = "Ventilation data",
            CompressionData = "Compression data",
            Time = "Time",
            EscFromZoom = "Click Esc to close fullscreen mode",
            FolderSaved = "Folder was successfully saved",
            FolderSelectionError = "Selected folder doesn't exist!",
            Answer = "Next",
            StudentName = "Student name",
            TimeElapsed = "Lead time (min)",
            Theme = "Test theme",
            ResultsSavingSuccess = "Test results were saved successfully.",
            View = "View",
            PrintUnsavedData = "Please save results.",
            PrintUnselectedImage = "Please select an image.",
            PrintUnselectedDoc = "Please select a document.",
            DeleteSessionRequest = "Do you want ot remove session data?",
            VentilationRate = "Inspiratory rate",
            Mls = "s",
            Apply = "OK",
            LanguageSwitch = "Русский",
            Loading = "Loading..."
        };
    }

    /// <summary>
    /// One full set of interface strings. Property names are the keys in LanguageDictionary.json,
    /// so renaming a property means its entry in an existing file is no longer read.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// The display text for every string below comes from whichever set getInstance returned.
        /// All values are plain strings with no formatting placeholders, so callers add numbers and
        /// units themselves.
        /// </summary>
        public string VentilationData { get; set; }
        public string CompressionData { get; set; }
        public string Time { get; set; }
        /// <summary>
        /// In both sets this holds the long product title, and the Russian value is much longer
        /// than the English one, so layouts bound to it must allow for the wider text.
        /// </summary>
        public string Logo { get; set; }
        public string Browse { get; set; }
        public string FullName { get; set; }
        public string ErrorSaving { get; set; }
        public string EnterName { get; set; }
        public string SelectExistingDirectory { get; set; }
        public string Question { get; set; }
        public string ChooseAnswer { get; set; }
        public string NoFilesFound { get; set; }
        public string TheSubjectNotFound { get; set; }
        public string Evaluation { get; set; }
        public string FileName { get; set; }
        public string Questions { get; set; }
        /// <summary>
        /// The setters are public and the object returned by getInstance is shared, so assigning
        /// any of these properties at run time changes the text for every later caller until the
        /// process ends.
        /// </summary>
        public string ClassOverview { get; set; }
        public string VideoLessons { get; set; }
        public string Gallery { get; set; }
        public string Testing { get; set; }
        public string Textbook { get; set; }
        public string SelectTheme { get; set; }
        public string TestResults { get; set; }
        public string CorrectAnswers { get; set; }
        public string ClassCPR { get; set; }
        public string ChooseDummy { get; set; }
        /// <summary>
        /// The name is spelled as it stands and is also the JSON key, so a file entry must use
        /// exactly this spelling to be read into the property.
        /// </summary>
        public string LastLentilation { get; set; }
        public string CompressionPerMinute { get; set; }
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
        /// <summary>
        /// Sec, Min, Mm and Ml are unit labels shown next to numbers. Their case differs between
        /// the sets, for example "мин" against "Min".
        /// </summary>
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
        public string Exam { get; set; }
        public string Compression { get; set; }
        /// <summary>
        /// The English value is "ALV", so the name of the property does not match the English text
        /// it holds.
        /// </summary>
        public string IVL { get; set; }
        public string FlowFraction { get; set; }
        public string Total { get; set; }
        public string SessionTimer { get; set; }
        public string BloodCirculation { get; set; }
        public string CyclesCPR { get; set; }
        public string RightHandPosition { get; set; }
        public string Session { get; set; }
        public string AverageDepth { get; set; }
        /// <summary>
        /// These four DummySelection strings are used together. DummySelectionConnectionStatus
        /// holds the word for a connected state, while ConnectionStatus below holds a network-error
        /// message.
        /// </summary>
        public string DummySelectionText { get; set; }
        public string DummySelectionUpdate { get; set; }
        public string DummySelectionSelect { get; set; }
        public string DummySelectionConnectionStatus { get; set; }
        public string Dummy { get; set; }
        public string DummyType { get; set; }
        /// <summary>
        /// Both sets store a network-error text here ("Ошибка сети" and "Network error") rather
        /// than a neutral status word.
        /// </summary>
        public string ConnectionStatus { get; set; }
        /// <summary>
        /// Neither built-in set assigns this property, so it stays null unless the JSON file
        /// supplies a value, and a binding to it shows nothing.
        /// </summary>
        public string Connection { get; set; }
        public string DummyNotAlived { get; set; }
        public string DummyAlived { get; set; }
        public string Show { get; set; }
        public string Delete { get; set; }
        public string Printing { get; set; }
        /// <summary>
        /// OnceAgain and ToBegin are the restart and start captions, "Restart" and "Start" in
        /// English.
        /// </summary>
        public string OnceAgain { get; set; }
        public string ToBegin { get; set; }
        public string Save { get; set; }
        public string Cancel { get; set; }
        public string EscFromZoom { get; set; }
        public string FolderSaved { get; set; }
        public string FolderSelectionError { get; set; }
        public string TestingResultsFolder { get; set; }
        /// <summary>
        /// Despite the name, both sets store the caption for moving to the next question: "Далее"
        /// and "Next".
        /// </summary>
        public string Answer { get; set; }
        public string StudentName { get; set; }
        /// <summary>
        /// The caption itself names the unit, minutes, so the value shown beside it must be in
        /// minutes for the label to be correct.
        /// </summary>
        public string TimeElapsed { get; set; }
        public string Theme { get; set; }
        public string ResultsSavingSuccess { get; set; }
        public string View { get; set; }
        /// <summary>
        /// The three Print… strings are prompts shown before printing can proceed: save the results
        /// first, select an image, or select a document.
        /// </summary>
        public string PrintUnsavedData { get; set; }
        public string PrintUnselectedImage { get; set; }
        public string PrintUnselectedDoc { get; set; }
        public string DeleteSessionRequest { get; set; }
        public string VentilationRate { get; set; }
        /// <summary>
        /// This is a seconds suffix in both sets, "с" and "s", even though Sec above holds the
        /// longer "сек" and "sec".
        /// </summary>
        public string Mls { get; set; }
        public string Apply { get; set; }
        /// <summary>
        /// This is the only property whose value is written in the other language. Selecting
        /// Russian shows "English" and selecting English shows "Русский".
        /// </summary>
        public string LanguageSwitch { get; set; }
        /// <summary>
        /// A new property added after this one must also be assigned in both ru and eng. Otherwise
        /// it is null in the written file, and existing files lack the key entirely until they are
        /// deleted and regenerated.
        /// </summary>
        public string Loading { get; set; }
    }
}
