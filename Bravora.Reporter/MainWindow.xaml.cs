/*
 * Shows the generated report in a hosted Windows Forms WebBrowser and offers print-preview and
 * close buttons. Each constructor builds the report into Pages/1.html first and only then
 * navigates the browser to that file. The parameterless constructor uses fixed sessionID and
 * manekenID values. ChangeLocalisation supplies localised strings to this window and to FillHtml.
 */
using Bravora.Core.Configuration;
using Bravora.Reporter.Tables;
using HtmlAgilityPack;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace Bravora.Reporter
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly System.Windows.Forms.WebBrowser browser;
        private readonly DataBuilder data = new DataBuilder();
        private readonly string sessionID;
        private readonly string manekenID;
        private static LanguagesDictionary uniqueInstance;
        public MainWindow(string sessionID, string manekenID)
        {
            this.sessionID = sessionID;
            this.manekenID = manekenID;
            InitializeComponent();
            // Button labels are set through a queued dispatcher call, so they are applied after
            // the constructor returns rather than during initialisation.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Print.Content = ChangeLocalisation().Printing;
                Close.Content = ChangeLocalisation().Cancel;

            }));

            browser = Host.Child as System.Windows.Forms.WebBrowser;
            data.DataBuild(sessionID, manekenID);
            browser.Navigate(new Uri(new FileInfo($"Pages/1.html").FullName).OriginalString);
            browser.Update();

        }
        public static Languages ChangeLocalisation()
        {
            
            // The dictionary file is read once and cached in the static field. Later language
            // changes pick the other set from the cache without rereading the file.
            if (uniqueInstance == null)
            {
                var prog = AppDomain.CurrentDomain.BaseDirectory + "\\LanguageDictionary.json";
                uniqueInstance = JsonConvert.DeserializeObject<LanguagesDictionary>(File.ReadAllText(prog));
            }
            // Any language value other than RU, including ENG, gets the English set.
            if (CoreConfiguration.Default.Language == "RU")
            {
                return uniqueInstance.ru;
            }
                
            else
            {
                return uniqueInstance.eng;
            }
        }
        public MainWindow()
        {
            sessionID = "52a6dc22-5ad1-4340-9515-61d9b865e2d1";
            manekenID = "1";




            InitializeComponent();
            browser = Host.Child as System.Windows.Forms.WebBrowser;
            data.DataBuild(sessionID, manekenID);
            browser.Navigate(new Uri(new FileInfo($"Pages/1.html").FullName).OriginalString);
            browser.Update();
        }


        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // base.Close is needed because Close here names the button used above.
            base.Close();
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {

            browser.ShowPrintPreviewDialog();
        }
        private void ManipulationFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking boundary feedback as handled stops WPF from moving the window when a touch
            // manipulation reaches its limit.
            e.Handled = true;
        }
    }
}
