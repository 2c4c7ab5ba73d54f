using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;

namespace SOLRINOR
{
    public sealed class SpellCheck
    {
        public static SpellCheck Instance = new SpellCheck();
        public const Int32 SpellCheckCanceled = -17; // Spell check support code returns this when the user hits cancel. 

        #region Construction

        private const string SpellCheckRegistryPath = @"HKEY_CURRENT_USER\Software\VELTARIX\SpellCheck";
        private const string DefaultMainLexFiles = "ssceam.tlx,ssceam2.clx";
        private const string DefaultUserLexFiles = "correct.tlx,userdic.tlx";

        private SpellCheck()
        {

        }

        public void Initialize()
        {
            //State Windows registry folder name, will return negative number on failure 
            Int16 retVal = Sentry.SpellingCheckerEngine.SetRegTreeName(SpellCheckRegistryPath);
            
            // A negative result means the registry folder name was rejected; the engine is not
            // keyed or reset in that case.
            if (retVal < 0)
            {
                throw new ApplicationException("Error initializing spell check engine");
            }
            //Set encrypted key
            Sentry.SpellingCheckerEngine.SetKey(87654321);


            //Initialize spell checking
            Sentry.SpellingCheckerEngine.ResetLex();
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Creates the spell check new.
        /// </summary>
        /// <param name="profile">The profile.</param>
        public static void InitializeNew(cdmProfile profile)
        {
            string mainLexFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "SpellCheck");
            string userLexPath = System.Windows.Forms.Application.UserAppDataPath;
            //Chop off /1.0.0.0 on folder
            userLexPath = userLexPath.Substring(0, userLexPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
            userLexPath = System.IO.Path.Combine(userLexPath, "SpellCheck");

            // The lists are copied only when the folder is missing, so an existing folder keeps
            // the user's edited lists and is never refreshed.
            if (!System.IO.Directory.Exists(userLexPath))
            {
                System.IO.Directory.CreateDirectory(userLexPath);
                string source = System.IO.Path.Combine(System.IO.Path.Combine(mainLexFolder, "User"), "correct.tlx");
                string target = System.IO.Path.Combine(userLexPath, "correct.tlx");
                // File.Copy throws if the source list is absent, leaving the folder created but
                // empty, so later runs skip the copy.
                System.IO.File.Copy(source, target);

                source = System.IO.Path.Combine(System.IO.Path.Combine(mainLexFolder, "User"), "userdic.tlx");
                target = System.IO.Path.Combine(userLexPath, "userdic.tlx");
                System.IO.File.Copy(source, target);



            }




            RegistryKey rk = null;
            RegistryKey srkAppBase;
            RegistryKey srkCompany = Registry.CurrentUser;
            try
            {
                rk = srkCompany.OpenSubKey("Software", false);
                // The company key is opened writable, and created if it does not exist under
                // Software.
                rk = rk.OpenSubKey(Application.CompanyName, true) ?? srkCompany.CreateSubKey(@"Software\" + Application.CompanyName);

                // Create the subkey if it isn't found.
                srkAppBase = rk.OpenSubKey("SpellCheck", true);
                // The SpellCheck key is created on first run and reused afterwards, and the four
                // values are rewritten on every call.
                if (srkAppBase == null)
                {
                    rk = rk.CreateSubKey("SpellCheck");
                }
                else
                {
                    rk = srkAppBase;
                }

                //Set Values
                try
                {

                    rk.SetValue("MainLexFiles", DefaultMainLexFiles);
                    rk.SetValue("MainLexPath", mainLexFolder);
                    rk.SetValue("UserLexPath", userLexPath);
                    rk.SetValue("UserLexFiles", DefaultUserLexFiles);

                }
                catch (System.FormatException)
                {
                    //do nothing
                }

            }
            finally
            {
                // Only the last key assigned to rk is closed here.
                if (rk != null)
            {
                    rk.Close();
                }
            }

        }

        #endregion

        /// <summary>
        /// Gets the sid.
        /// </summary>
        /// <returns></returns>
        private Int16 GetSid()
        {
            return Sentry.SpellingCheckerEngine.GetSid();
        }
        


        #region Control methods

        /// <summary>
        /// Checks the ctrl.
        /// </summary>
        /// <param name="hWnd">The h WND.</param>
        /// <returns></returns>
        public int checkCtrl(IntPtr hWnd)
        {
            Int16 retVal;
            // Background checking skips web addresses and words that start with a capital or a
            // digit, and uses sound-alike matching for unknown words.
            Sentry.SpellingCheckerEngine.backgroundOptions options = Sentry.SpellingCheckerEngine.backgroundOptions.IgnoreWebAddr | Sentry.SpellingCheckerEngine.backgroundOptions.IgnoreInitialCap | Sentry.SpellingCheckerEngine.backgroundOptions.IgnoreInitialDigit | Sentry.SpellingCheckerEngine.backgroundOptions.UseSoundexOnNotFound;
            retVal = Sentry.SpellingCheckerEngine.CheckCtrlBackground(hWnd, (uint)options, Color.Red);
            return retVal;
        }

        /// <summary>
        /// Checks the interactive control.
        /// </summary>
        /// <param name="parenthWnd">The parenth WND.</param>
        /// <param name="controlhWnd">The controlh WND.</param>
        /// <returns></returns>
        public int CheckInteractiveControl(IntPtr parenthWnd, IntPtr controlhWnd)
        {
            IntPtr curHndl = Process.GetCurrentProcess().Handle;
            // The process handle is passed as the instance handle, and the trailing null arguments
            // leave the dialog template at the engine's default.
            Int16 retVal = Sentry.SpellingCheckerEngine.CheckCtrlDlgTmplt(parenthWnd, controlhWnd, false, Process.GetCurrentProcess().Handle, null, null, null, null);
            return retVal;
        }

        #endregion


        private static object lockObject = new object();
		
        /// <summary>
        /// Checks the string.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        public string[] CheckString(string buffer)
        {
            // The lock is static, so calls from all threads share one engine session and run one
            // at a time.
            lock (lockObject)
            {
                // Null or empty input returns an empty array without calling the engine.
                if (String.IsNullOrEmpty(buffer))
                {
                    return new string[0];
                }

                Int16 retVal = 0;
                int offset = 0;
                StringBuilder chunk = new StringBuilder();
                StringBuilder symbol = new StringBuilder();

                int bwordCount = 0;
                string[] bwords = null;

                // Both buffers are preset to 81 characters before the engine fills them through
                // ref.
                chunk.Length = 81;
                bwords = new string[1000];
                symbol.Length = 81;

                do
                {
                    /*
                    M_sid			short - handle for source/session
                    M_mword			Long text string - will be treated as text for spell check
                    M_poffset		Remaining text may be treated as non-text - long
                    M_tok			Null or Bad word - Text to display
                    M_symbol		Replacement symbol - non-text replacements are symbol
                     */
                    retVal = Sentry.SpellingCheckerEngine.CheckString(GetSid(), buffer, ref offset, ref chunk, ref symbol);

                    if (retVal == 1)
                    {
                        // A word that repeats in the text is stored once, so the result holds each
                        // misspelled word only once.
                        if (Array.IndexOf(bwords, chunk.ToString()) < 0)
                        {
                            // The array starts at 1000 slots and doubles when full, e.g. the
                            // 1001st distinct word grows it to 2000.
                            if (bwordCount == bwords.Length)
                            {
                                Array.Resize(ref bwords, bwords.Length * 2);
                            }
                            bwords[bwordCount] = chunk.ToString();
                            bwordCount++;
                        }
                    }
                    else if (retVal < 0)
                    {
                        // Any negative engine result discards the words found so far and returns
                        // an empty array rather than a partial list.
                        return new string[0];
                    }
                    // Advances past the text the engine just returned in chunk, so the next call
                    // resumes after it; a zero-length chunk leaves offset unchanged.
                    offset +=  chunk.Length;

                    // 64: end of text reached
                } while (retVal != 64);

                // Trims the unused trailing slots so callers get exactly bwordCount entries,
                // sorted for display.
                Array.Resize(ref bwords, bwordCount);
                Array.Sort(bwords);

                return bwords;
            }
        }

        #region Options methods
        /// <summary>
        /// Displays the options.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public void DisplayOptions(IntPtr parent)
        {
            Sentry.SpellingCheckerEngine.OptionsDlg(parent);
        }

        #endregion
    }
}
