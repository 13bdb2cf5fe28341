/*
 * Writes report data into the layout document held by DataBuilder. Each table method finds an
 * element by id and walks the nodes one level below its children in document order. It puts the
 * next item of its list into each node whose inner HTML is empty, so the layout's empty cells
 * decide how many values are used. AddCharts splits the session into 30-second windows. For each
 * window it adds hidden textareas holding the points as JSON, plus a heading and an empty canvas
 * with a matching id.
 */
using Bravora.Domain.Session;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Bravora.Reporter
{
    static class FillHtml
    {
        /// <summary>
        /// Items are used by index in the order the empty nodes appear. A list shorter than the
        /// number of empty nodes throws ArgumentOutOfRangeException, and extra items are left
        /// unused. Null items become empty text here.
        /// </summary>
        public static void FillHead(List<object> data)
        {
            var headTable = DataBuilder.htmlDocument.GetElementbyId("Table");
            int newCounter = 0;
            foreach (var node in headTable.ChildNodes.Nodes())
            {
                if (node.InnerHtml == "")
                {
                    node.InnerHtml = data[newCounter]?.ToString() ?? string.Empty;
                    newCounter++;
                }

            }
        }

        public static void FillFirstTable(List<object> data)
        {
            var table = DataBuilder.htmlDocument.GetElementbyId("Table_1");
            int newCounter = 0;
            foreach (var node in table.ChildNodes.Nodes())
            {
                if (node.InnerHtml == "")
                {
                    // A null item here throws on ToString, unlike in FillHead.
                    node.InnerHtml = data[newCounter].ToString();
                    newCounter++;
                }

            }
        }

        /// <summary>
        /// Same slot-filling rule as FillHead, with integer values.
        /// </summary>
        public static void FillSecondTable(List<int> data)
        {
            var table = DataBuilder.htmlDocument.GetElementbyId("Table_2");
            int newCounter = 0;
            foreach (var node in table.ChildNodes.Nodes())
            {
                if (node.InnerHtml == "")
                {
                    node.InnerHtml = data[newCounter].ToString();
                    newCounter++;
                }

            }
        }

        public static void FillThirdTable(List<object> data)
        {
            var table = DataBuilder.htmlDocument.GetElementbyId("Table_3");
            int newCounter = 0;
            foreach (var node in table.ChildNodes.Nodes())
            {
                if (node.InnerHtml == "")
                {
                    node.InnerHtml = data[newCounter].ToString();
                    newCounter++;
                }

            }
        }

        public static void FillFourTable(List<object> data)
        {
            var table = DataBuilder.htmlDocument.GetElementbyId("Table_4");
            int newCounter = 0;
            foreach (var node in table.ChildNodes.Nodes())
            {
                if (node.InnerHtml == "")
                {
                    node.InnerHtml = data[newCounter].ToString();
                    newCounter++;
                }

            }
        }

        public static void AddCharts(List<Point> CompressionPoints, List<Point> VentilationPoints, CprSession session)
        {
            var sections = DataBuilder.htmlDocument.GetElementbyId("ChartsAreas");
            var counter = 0;
            // Number of 30-second windows, rounded up. A 75 s session gives 75000 / 30000 = 2.5,
            // so 3 windows. Throws if StartTime or StopTime has no value.
            double CountOfCharts = Math.Ceiling((session.StopTime - session.StartTime).Value.TotalMilliseconds / 30000);
            // i advances by 2 so each window gets two id numbers: i for compression and i + 1 for
            // ventilation. That gives 0t/0c and 1t/1c, then 2t/2c and 3t/3c.
            for (int i = 0; i < CountOfCharts * 2; i += 2)
            {
                counter += 30000;
                // Both bounds are inclusive, so a point at exactly x = 30000 falls into both the
                // first and the second window.
                var c_result = CompressionPoints.FindAll(point => (point.x <= counter) & (point.x >= counter - 30000));
                var v_result = VentilationPoints.FindAll(point => (point.x <= counter) & (point.x >= counter - 30000));






                #region Compression
                var newNode_P = DataBuilder.htmlDocument.CreateElement("textarea");
                newNode_P.InnerHtml = JsonConvert.SerializeObject(c_result);
                // The t and c suffixes pair this data element with the canvas of the same number.
                newNode_P.Attributes.Add("id", $"{i}t");
                newNode_P.Attributes.Add("hidden", "true");
                sections.ChildNodes.Add(newNode_P);

                var newNode_PHeader = DataBuilder.htmlDocument.CreateElement("h1");
                newNode_PHeader.InnerHtml = MainWindow.ChangeLocalisation().CompressionData;
              
                // Headings and canvases go under the element with id canvas, while the data
                // textareas go under ChartsAreas.
                var canvases = DataBuilder.htmlDocument.GetElementbyId("canvas");

                var newNode_PCanvas = DataBuilder.htmlDocument.CreateElement("canvas");
                newNode_PCanvas.Attributes.Add("id", $"{i}c");
                canvases.ChildNodes.Add(newNode_PHeader);
                canvases.ChildNodes.Add(newNode_PCanvas);
                #endregion





                #region Ventilation
                var newNode_V = DataBuilder.htmlDocument.CreateElement("textarea");
                newNode_V.InnerHtml = JsonConvert.SerializeObject(v_result);
                newNode_V.Attributes.Add("id", $"{i + 1}t");
                newNode_V.Attributes.Add("hidden", "true");
                sections.ChildNodes.Add(newNode_V);

                var newNode_VHeader = DataBuilder.htmlDocument.CreateElement("h1");
                newNode_VHeader.InnerHtml = MainWindow.ChangeLocalisation().VentilationData;

                var newNode_VCanvas = DataBuilder.htmlDocument.CreateElement("canvas");
                newNode_VCanvas.Attributes.Add("id", $"{i + 1}c");
                canvases.ChildNodes.Add(newNode_VHeader);
                canvases.ChildNodes.Add(newNode_VCanvas);
                #endregion
            }
        }
    }
}
