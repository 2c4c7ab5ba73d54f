using System;
using System.IO;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// Small helpers of the model, native and PDF tests.
    /// </summary>
    internal static class ModelSupport
    {
        /// <summary>
        /// A new empty folder under the temp folder.
        /// </summary>
        public static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "solrinor-test-" + Guid.NewGuid().ToString("N").Substring(0, 12));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
