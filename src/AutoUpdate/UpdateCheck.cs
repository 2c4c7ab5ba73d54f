using System;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SOLRINOR;

namespace ProjectClient.AutoUpdate
{
    /// <summary>
    /// The automatic update check: when cdmOptionsGlobal.CheckForUpdates is on, asks the update
    /// address (the appSettings key UpdateURL, a text file whose first line is the newest client
    /// version) for the newest version and, when it is newer than this program's, shows
    /// DialogAutoUpdatesReady2Install, which saves the user's choice itself.
    /// </summary>
    public static class UpdateCheck
    {
        public const string UpdateUrlSetting = "UpdateURL";

        private static TraceSwitch tsUpdateCheck = new TraceSwitch("tsUpdateCheck", "Trace for the update check");

        /// <summary>
        /// The newest version named at the update address; null when no address is set.
        /// </summary>
        public static Version GetNewestVersion()
        {
            string url = ConfigurationManager.AppSettings[UpdateUrlSetting];
            if (String.IsNullOrEmpty(url))
            {
                return null;
            }
            string text;
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                text = client.DownloadString(url);
            }
            string firstLine = text.Trim().Split('\n')[0].Trim();
            Version newest;
            if (!Version.TryParse(firstLine, out newest))
            {
                throw new FormatException(String.Format("The update address {0} gave no version: {1}", url, firstLine));
            }
            return newest;
        }

        /// <summary>
        /// The version of this program.
        /// </summary>
        public static Version CurrentVersion
        {
            get { return typeof(UpdateCheck).Assembly.GetName().Version; }
        }

        /// <summary>
        /// Compares versions with missing parts counted as 0, so 1.0 equals 1.0.0.0.
        /// </summary>
        public static bool IsNewer(Version newest, Version current)
        {
            return normalize(newest).CompareTo(normalize(current)) > 0;
        }

        private static Version normalize(Version v)
        {
            return new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
        }

        /// <summary>
        /// The start-up check. Does nothing when CheckForUpdates is off; otherwise asks the update
        /// address on a worker thread and, when a newer version exists, shows the dialog on the
        /// owner's thread. Failures (no server, no network) are only traced.
        /// </summary>
        public static void BeginCheck(Form owner)
        {
            if (!cdmOptionsGlobal.Instance.CheckForUpdates)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(delegate
            {
                Version newest;
                try
                {
                    newest = GetNewestVersion();
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(tsUpdateCheck.TraceWarning, String.Format("UpdateCheck::BeginCheck {0}", ex.Message));
                    return;
                }
                Trace.WriteLineIf(tsUpdateCheck.TraceInfo, String.Format("UpdateCheck::BeginCheck newest {0}, this {1}", newest, CurrentVersion));
                if (newest == null || !IsNewer(newest, CurrentVersion) || owner.IsDisposed || !owner.IsHandleCreated)
                {
                    return;
                }
                owner.BeginInvoke((MethodInvoker)delegate
                {
                    using (DialogAutoUpdatesReady2Install dialog = new DialogAutoUpdatesReady2Install())
                    {
                        dialog.ShowDialog(owner);
                    }
                });
            });
        }
    }
}
