/*
 * Loads the theory settings once from a JSON file in the current working directory and keeps them
 * as a shared instance, writing a file with defaults when none exists. The JSON keys come from the
 * JsonProperty attributes. Renaming a property leaves the file format unchanged, but changing an
 * attribute string does not.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Bravora.UI.Common
{
    /// <summary>
    /// Класс для выполнения сериализации/десериализации файла конфигурации Theory
    /// </summary>
    class TheoryContentConfiguration
    {
        private const string ConfigName = "TheoryContentConfiguration.conf";
        private static readonly object SyncObj = new object();

        private static TheoryContentConfiguration instance;

        [JsonProperty("Путь до папки с теорией")]
        public string MainContentPath { get; set; }

        [JsonProperty("Путь до папки сохранения результатов тестов")]
        public string TestsResultsPath { get; set; }

        [JsonProperty("Количество вопросов в тесте")]
        public int QuestionsCount { get; set; }

        public static TheoryContentConfiguration Default
        {
            get
            {
                // Once loaded, the instance is returned without taking the lock.
                if (instance != null)
                {
                    return instance;
                }

                lock (SyncObj)
                {
                    if (File.Exists(ConfigName))
                    {
                        instance = JsonConvert.DeserializeObject<TheoryContentConfiguration>(
                            File.ReadAllText(ConfigName));
                        return instance;
                    }
                    else
                    {
                        // Defaults are content from the application's base directory, results to
                        // the C drive root, and ten questions. They are saved at once so the file
                        // exists afterwards.
                        instance = new TheoryContentConfiguration()
                        {
                            MainContentPath = AppDomain.CurrentDomain.BaseDirectory,
                            TestsResultsPath = "C:/",
                            QuestionsCount = 10,
                        };

                        instance.Save();
                        return instance;
                    }
                }
            }
        }

        public void Save()
        {
            // Overwrites the whole file with the current values as indented JSON.
            File.WriteAllText(ConfigName, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
