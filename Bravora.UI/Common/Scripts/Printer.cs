/*
 * Prints text files, images, and PDF documents shown in a web browser. Print opens the file into
 * the shared streamReader and shows a WinForms print dialog. PrintDocument then calls pd_PrintPage
 * once per page, and each call resumes reading where the previous one stopped. PrintImage loads a
 * bitmap into a WPF visual and prints it through the WPF dialog. PrintHtml hands printing to the
 * PDF control.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Bravora.UI.Common.Scripts
{
    public static class Printer
    {
        private static readonly Font PrintFont = new Font(FontFamily.GenericSerif, 14);
        /// <summary>
        /// Set by Print and read by pd_PrintPage, so pages can only be produced while a Print call
        /// holds it open.
        /// </summary>
        private static StreamReader streamReader;

        public static void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float linesPerPage = 0;
            float yPos = 0;
            int count = 0;
            float leftMargin = ev.MarginBounds.Left;
            float topMargin = ev.MarginBounds.Top;
            string line = null;

            // The number of lines that fit the margin box at the font's height. For example, a
            // height of 880 with 22-unit lines gives 40, so counts 0 to 39 are printed.
            linesPerPage = ev.MarginBounds.Height / PrintFont.GetHeight(ev.Graphics);

            while (count < linesPerPage && ((line = streamReader.ReadLine()) != null))
            {
                yPos = topMargin + (count * PrintFont.GetHeight(ev.Graphics));
                ev.Graphics.DrawString(line, PrintFont, Brushes.Black, leftMargin, yPos, new StringFormat());
                count++;
            }

            // A non-null line means the loop stopped at the page limit rather than at end of file,
            // so another page is requested.
            if (line != null)
                ev.HasMorePages = true;
            else
                ev.HasMorePages = false;
        }
        public static void Print(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                streamReader = new StreamReader(path);
                try
                {
                    System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                    pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
                    System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
                    pd.DocumentName = GetNameFromPath(path);
                    dialog.Document = pd;
                    // pd_PrintPage always prints the whole file, so no page range or selection is
                    // offered.
                    dialog.AllowSelection = false;
                    dialog.AllowSomePages = false;

                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        pd.Print();
                    }
                }
                finally
                {
                    // Closed in finally so the file is released whether the dialog is cancelled or
                    // printing throws.
                    streamReader.Close();
                }
            }
        }
        public static void PrintImage(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                var bi = new BitmapImage();
                bi.BeginInit();
                // OnLoad reads the whole image during EndInit, so the file is not kept open
                // afterwards.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.UriSource = new Uri(path);
                bi.EndInit();

                var drawingVisual = new System.Windows.Media.DrawingVisual();
                var dc = drawingVisual.RenderOpen();
                // Drawn from the origin at the bitmap's size in device-independent units.
                dc.DrawImage(bi, new Rect { Width = bi.Width, Height = bi.Height });
                dc.Close();
                string printName = GetNameFromPath(path);

                PrintDialog pd = new PrintDialog();
                if (pd.ShowDialog() == true)
                {
                    pd.PrintVisual(drawingVisual, printName);
                }
            }
        }
        public static void PrintHtml(WebBrowser webBrowser)
        {
            // Only a document hosted as the Acrobat PDF control can print. Anything else throws
            // with a localized message.
            if (webBrowser.Document is AcroPDFLib.AcroPDF doc)
            {
                doc.Print();
            }
            else
            {
                throw new Exception(LanguageLocalisation.getInstance().PrintUnselectedDoc);
            }
        }

        private static string GetNameFromPath(string path)
        {
            // Returns the text after the last backslash. A path with only forward slashes yields
            // the whole path, because LastIndexOf returns -1.
            return path.Substring(path.LastIndexOf("\\") + 1);
        }
    }
}
