/*
 * Loads a CPR session, picks the Russian or English HTML layout from the configured language,
 * fills its tables and charts through FillHtml, and saves the result as Pages/1.html. The loaded
 * document is kept in a static field that FillHtml reads, so the layout must be loaded before any
 * FillHtml call. Each build replaces that document.
 */
using Bravora.DataAccess;
using Bravora.Domain.Session;
using HtmlAgilityPack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Bravora.Reporter
{
    class DataBuilder
    {
        /// <summary>
        /// Shared with FillHtml, which edits it in place. A second DataBuild replaces it, so
        /// FillHtml always works on the most recently loaded layout.
        /// </summary>
        public static HtmlDocument htmlDocument;
        private readonly ICprSessionRepository sessionRepository = new CprSessionRepository();
        private string htmlPath;
        public void DataBuild(string sessionID, string manekenID)
        {
           

            CprSession session = sessionRepository.GetById(sessionID, manekenID);

            if (Core.Configuration.CoreConfiguration.Default.Language == "RU")
            {
                htmlPath = new Uri(new FileInfo($"Pages/Layout.html").FullName).OriginalString;
            }
            else if (Core.Configuration.CoreConfiguration.Default.Language == "ENG")
            {
                htmlPath = new Uri(new FileInfo($"Pages/Layout_eng.html").FullName).OriginalString;
            }

            GetAllPoints points = new GetAllPoints();
            List<Point> cpoints = points.GetAllCompression(session);
            List<Point> vpoints = points.GetAllVentilation(session);

            htmlDocument = new HtmlDocument();
            // The layout files are read as windows-1251 text instead of relying on a detected
            // encoding.
            HtmlWeb htmlWeb = new HtmlWeb { OverrideEncoding = Encoding.GetEncoding("windows-1251") };

            htmlDocument = htmlWeb.Load(htmlPath);
            FillHtml.FillHead(new Tables.HeadTable(session).data);
            FillHtml.FillFirstTable(new Tables.PauseTable(session).data);
            FillHtml.FillSecondTable(new Tables.VentilationTable(session).data);
            FillHtml.FillThirdTable(new Tables.CompressionTable(session).data);
            FillHtml.FillFourTable(new Tables.EfficiencyTable(session).data);

            FillHtml.AddCharts(cpoints, vpoints, session);

            htmlDocument.Save("Pages/1.html");

        }
    }
}
