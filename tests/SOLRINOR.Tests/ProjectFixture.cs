using System;
using System.Threading;
using System.Windows.Forms;
using SOLRINOR;
using Xunit;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// One UI thread for the whole run, on which the main window lives (workers BeginInvoke onto it),
    /// and a project on the test server's photos collection made as FormParent.CreateNewProject makes
    /// one: login, collection list, field list, cdmProfile.CreateNewLocalProfile.
    /// </summary>
    public class ProjectFixture : IDisposable
    {
        private static readonly object p_Lock = new object();
        private static FormParent p_Parent;

        public ProjectFixture()
        {
            StartUi();
            string url = Environment.GetEnvironmentVariable("SOLRINOR_TEST_SERVER") ?? "http://127.0.0.1:8790/";
            cdmServer server = new cdmServer(url);
            server.SetCredentials("admin", "admin");
            server.EndLogin(server.BeginLogin(null, null));
            server.EndGetCollectionInfo(server.BeginGetCollectionInfo(null));
            cdmCollection coll = server.GetCollection("/photos");
            coll.EndFetchMetadataFields(coll.BeginFetchMetadataFields(null));
            Ui(delegate
            {
                // Projects an interrupted run left behind (a collection holds at most 20).
                foreach (ProfileInformation old in coll.GetCollectionProfiles() ?? new ProfileInformation[0])
                {
                    if (old.ProfileName.StartsWith("Test "))
                    {
                        cdmProfile.DeleteProfile(old);
                    }
                }
                cdmProfile.CreateNewLocalProfile(coll, "Test " + Guid.NewGuid().ToString("N").Substring(0, 8));
            });
        }

        /// <summary>
        /// The open project (cdmProfile.Instance; a test may reopen it through the main window).
        /// </summary>
        public cdmProfile Profile
        {
            get { return cdmProfile.Instance; }
        }

        /// <summary>
        /// The main window, made on the UI thread.
        /// </summary>
        public static FormParent Parent
        {
            get { return p_Parent; }
        }

        private static void StartUi()
        {
            lock (p_Lock)
            {
                if (p_Parent != null)
                {
                    return;
                }
                ManualResetEvent made = new ManualResetEvent(false);
                Thread ui = new Thread(delegate ()
                {
                    p_Parent = FormParent.Instance;
                    made.Set();
                    Application.Run();
                });
                ui.IsBackground = true;
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                made.WaitOne();
            }
        }

        /// <summary>
        /// Runs an action on the UI thread and waits at most a minute for it; its exception is rethrown.
        /// </summary>
        public static void Ui(Action action)
        {
            Exception failure = null;
            IAsyncResult done = p_Parent.BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            if (!done.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(1)))
            {
                throw new TimeoutException("The UI thread did not finish within a minute.");
            }
            if (failure != null)
            {
                throw new Exception(failure.Message, failure);
            }
        }

        /// <summary>
        /// Once a form of type T opens (a modal dialog included), runs act on it from a UI timer.
        /// Call on the UI thread before the code that shows the form.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is T && f.Visible)
                    {
                        timer.Stop();
                        timer.Dispose();
                        act((T)f);
                        return;
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            Ui(delegate
            {
                cdmProfile profile = cdmProfile.Instance;
                if (profile != null)
                {
                    cdmCollection coll = profile.Collection;
                    string name = profile.ProfileName;
                    profile.Dispose();
                    cdmProfile.Instance = null;
                    foreach (ProfileInformation info in coll.GetCollectionProfiles() ?? new ProfileInformation[0])
                    {
                        if (info.ProfileName == name)
                        {
                            cdmProfile.DeleteProfile(info);
                        }
                    }
                }
            });
        }
    }

    [CollectionDefinition("Project")]
    public class ProjectCollection : ICollectionFixture<ProjectFixture>
    {
    }
}
