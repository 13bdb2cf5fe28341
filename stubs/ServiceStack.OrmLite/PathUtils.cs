// Stand-in for ServiceStack's PathUtils (ServiceStack.OrmLite is not served here): only what the storage part calls.
using System;
using System.IO;

namespace ServiceStack
{
    public static class PathUtils
    {
        /// <summary>
        /// "~/x" is x in the application's base directory.
        /// </summary>
        public static string MapAbsolutePath(string relativePath)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath.TrimStart('~', '/'));
        }
    }
}
