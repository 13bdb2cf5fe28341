/*
 * Builds the report for the given session and returns the absolute path of the saved page.
 */
using System;
using System.IO;

namespace Bravora.Reporter
{
    public class HTMLpath
    {
        public static string  GetPagePath(string sessionID, string manekenID)
        {
            DataBuilder db = new DataBuilder();
            db.DataBuild(sessionID, manekenID);
            return new Uri(new FileInfo("Pages/1.html").FullName).OriginalString;
        }
    }
}
