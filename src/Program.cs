using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SqlServer.MessageBox;
using OCLC.PDFWrapper;

namespace SOLRINOR
{
    static class Program
    {
        /// <summary>
        /// Kept in static fields so the named mutex and the file lock live as long as the process.
        /// </summary>
        private static Mutex mutexSOLRINOR;
        private static FileStream lockSOLRINOR;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Under Mono, with an X input method, libX11 frees its event filters without the display
            // lock when the main form sets the focus, while the splash thread's loop reads them in
            // XFilterEvent (a native crash now and then). Mono reads this before the first form.
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
            bool createdNew;
            // The named mutex enforces a single instance. If another process already created
            // "SOLRINOR", this one exits at once.
            mutexSOLRINOR = new Mutex(false, "SOLRINOR", out createdNew);
            // Under Mono a named mutex is not shared between processes, so a lock on a file named
            // for the program in the user's folder for it (UserAppDataPath without its version
            // folder), held as long as the process lives, does the same.
            try
            {
                lockSOLRINOR = new FileStream(Path.Combine(Path.GetDirectoryName(Application.UserAppDataPath), "SOLRINOR.lock"), FileMode.OpenOrCreate);
                lockSOLRINOR.Lock(0, 1);
            }
            catch (IOException)
            {
                createdNew = false;
            }
            if (!createdNew)
            {
                //another instance is already running
                dmPdfWrapper.Destroy();
                Environment.Exit(0);
                return;
            }

            // Accepts a server certificate only when there are no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateRemoteCertificate);
            Application.ThreadException += new ThreadExceptionEventHandler(CurrentDomain_UnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Under Mono, HttpWebRequest.BeginGetResponse resumes on the caller's Windows Forms
            // context, so a UI thread blocked in an End... call never gets the reply.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // Under Mono the first HttpUtility call without an encoder set loads System.Web's
            // configuration, after which ConfigurationManager no longer sees the exe's sections
            // (exif, iptc, appSettings).
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            // The main form is created before the splash thread starts.
            FormParent mainForm = FormParent.Instance;

            Thread splashThread = new Thread(new ThreadStart(FormSplashScreen.DisplaySplashScreen));
            splashThread.Start();
            // Busy-waits until the splash form reports it has loaded, so RefershSplash has a form
            // to refresh.
            while (!FormSplashScreen.SplashFormLoaded)
            {
                Thread.Sleep(0);
            }

            FormSplashScreen.RefershSplash();
            initLibraries();
            FormSplashScreen.RefershSplash();

            Application.Run(mainForm);

            // TypeInitializationException from the wrapper singletons during shutdown is ignored.
            try
            {
                CaldaLix.dmImageLibWrapper.StopLogging();
                if (null != dmPdfWrapper.Instance)
                {
                    dmPdfWrapper.Instance.Dispose();
                    dmPdfWrapper.Destroy();
                }
                if (null != dmOCRWrapper.Instance)
                {
                    dmOCRWrapper.Instance.Dispose();
                }
            }
            catch (TypeInitializationException)
            {
            }
        }

        private static void initLibraries()
        {
            SpellCheck.Instance.Initialize();
            CaldaLix.dmImageLibWrapper.StartLogging();
        }

        private static bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Any unhandled exception shows its details and then always ends the process with exit
        /// code 1.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                ExceptionMessageBox box = new ExceptionMessageBox((Exception)e.ExceptionObject);
                box.Show(null);
            }
            finally
            {
                Environment.Exit(1);
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                ExceptionMessageBox box = new ExceptionMessageBox(e.Exception);
                box.Show(null);
            }
            finally
            {
                Environment.Exit(1);
            }
        }
    }
}
