// A stand-in replacing the outside Sentry spelling checker engine (Sentry.SpellingCheckerEngine), for
// this project's Linux/Mono build. Words are checked through WeCantSpell.Hunspell with the Debian
// dictionary of package hunspell-en-us; only the members the program calls are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using WeCantSpell.Hunspell;

namespace Sentry
{
    public static class SpellingCheckerEngine
    {
        /// <summary>
        /// Options of the background (as-you-type) check. This stand-in does no background checking.
        /// </summary>
        [Flags]
        public enum backgroundOptions : uint
        {
            IgnoreWebAddr = 0x100,
            IgnoreInitialCap = 0x200,
            IgnoreInitialDigit = 0x400,
            UseSoundexOnNotFound = 0x800
        }

        /// <summary>CheckString: a misspelt word was found and is returned in word.</summary>
        public const short MisspelledWord = 1;
        /// <summary>CheckString: no misspelt word is left in the text.</summary>
        public const short EndOfText = 64;
        /// <summary>Any call: no dictionary, bad argument or unknown session.</summary>
        public const short Error = -1;
        /// <summary>CheckCtrlDlgTmplt: the user cancelled the check.</summary>
        public const short Cancelled = -17;

        private const string DictionaryFile = "/usr/share/hunspell/en_US.dic";
        private const string AffixFile = "/usr/share/hunspell/en_US.aff";
        private const short SessionId = 1;

        private static readonly object p_Lock = new object();
        private static string p_RegTreeName;
        private static int p_Key;
        private static WordList p_WordList;
        private static HashSet<string> p_UserWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> p_Corrections = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> p_IgnoreAll = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>
        /// Names the registry tree holding the engine's settings (UserLexPath, UserLexFiles).
        /// Returns 0, or a negative number for an empty name.
        /// </summary>
        public static short SetRegTreeName(string regTreeName)
        {
            if (String.IsNullOrEmpty(regTreeName))
            {
                return Error;
            }
            lock (p_Lock)
            {
                p_RegTreeName = regTreeName;
            }
            return 0;
        }

        /// <summary>
        /// Keeps the key the program passes; this stand-in needs no key and checks none.
        /// </summary>
        public static void SetKey(int key)
        {
            p_Key = key;
        }

        /// <summary>
        /// (Re)loads the main dictionary and the user lexicons named in the registry tree, and
        /// forgets the words ignored so far. Returns 0, or a negative number if the dictionary
        /// could not be loaded (checks then report errors; nothing is thrown).
        /// </summary>
        public static short ResetLex()
        {
            lock (p_Lock)
            {
                p_IgnoreAll.Clear();
                p_UserWords.Clear();
                p_Corrections.Clear();
                LoadUserLexicons();
                try
                {
                    p_WordList = WordList.CreateFromFiles(DictionaryFile, AffixFile);
                }
                catch (Exception)
                {
                    p_WordList = null;
                    return Error;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns the id of the checking session.
        /// </summary>
        public static short GetSid()
        {
            return SessionId;
        }

        /// <summary>
        /// Finds the first misspelt word in text at or after offset. Returns MisspelledWord with
        /// offset set to the word's start and word holding it, or EndOfText (offset at the end,
        /// word empty) when none is left, or a negative number on an error. symbol is emptied.
        /// </summary>
        public static short CheckString(short sid, string text, ref int offset, ref StringBuilder word, ref StringBuilder symbol)
        {
            if (word == null)
            {
                word = new StringBuilder();
            }
            if (symbol == null)
            {
                symbol = new StringBuilder();
            }
            word.Length = 0;
            symbol.Length = 0;
            if (sid != SessionId || text == null || offset < 0)
            {
                return Error;
            }
            lock (p_Lock)
            {
                if (p_WordList == null)
                {
                    return Error;
                }
                int start;
                int length;
                if (FindMisspelledWord(text, Math.Min(offset, text.Length), text.Length, out start, out length))
                {
                    offset = start;
                    word.Append(text, start, length);
                    return MisspelledWord;
                }
            }
            offset = text.Length;
            return EndOfText;
        }

        /// <summary>
        /// Background checking is not done by this stand-in: returns 0.
        /// </summary>
        public static short CheckCtrlBackground(IntPtr hWnd, uint options, Color color)
        {
            return 0;
        }

        /// <summary>
        /// Background checking is not done by this stand-in: returns 0.
        /// </summary>
        public static short CheckCtrlBackgroundNotify(IntPtr hWnd, uint options, Color color)
        {
            return 0;
        }

        /// <summary>
        /// Background checking is not done by this stand-in: returns 0.
        /// </summary>
        public static short CheckCtrlBackgroundMenu(IntPtr hWnd, int x, int y, uint options, Color color)
        {
            return 0;
        }

        /// <summary>
        /// Background checking is not done by this stand-in: returns 0.
        /// </summary>
        public static short CheckCtrlBackgroundRecheckAll(IntPtr hWnd, uint options, Color color)
        {
            return 0;
        }

        /// <summary>
        /// Checks the text of a text box interactively: each misspelt word is selected and shown
        /// in a dialog to change or ignore it. Returns 0 when the text is done, Cancelled (-17) if
        /// the user cancels, or a negative number on an error. The template arguments are not used
        /// (the stand-in has one built-in dialog).
        /// </summary>
        public static short CheckCtrlDlgTmplt(IntPtr parentHWnd, IntPtr controlHWnd, bool selectedTextOnly, IntPtr hInstance,
            string spellDlgTemplate, string optionsDlgTemplate, string dictionaryDlgTemplate, string newLexDlgTemplate)
        {
            TextBoxBase box = Control.FromHandle(controlHWnd) as TextBoxBase;
            if (box == null)
            {
                return Error;
            }
            Control owner = Control.FromHandle(parentHWnd);
            int position = selectedTextOnly ? box.SelectionStart : 0;
            int end = selectedTextOnly ? box.SelectionStart + box.SelectionLength : box.Text.Length;
            while (true)
            {
                int start;
                int length;
                string suggestion;
                List<string> suggestions;
                lock (p_Lock)
                {
                    if (p_WordList == null)
                    {
                        return Error;
                    }
                    if (!FindMisspelledWord(box.Text, position, end, out start, out length))
                    {
                        return 0;
                    }
                    string found = box.Text.Substring(start, length);
                    p_Corrections.TryGetValue(found, out suggestion);
                    suggestions = new List<string>(p_WordList.Suggest(found));
                }
                string bad = box.Text.Substring(start, length);
                box.Select(start, length);
                using (SpellingDialog dialog = new SpellingDialog(bad, suggestion, suggestions))
                {
                    DialogResult result = (owner != null) ? dialog.ShowDialog(owner) : dialog.ShowDialog();
                    if (result == DialogResult.Cancel)
                    {
                        return Cancelled;
                    }
                    if (dialog.IgnoreAll)
                    {
                        lock (p_Lock)
                        {
                            p_IgnoreAll.Add(bad);
                        }
                    }
                    string replacement = dialog.Replacement;
                    if (replacement == null)
                    {
                        position = start + length;
                    }
                    else
                    {
                        box.Text = box.Text.Substring(0, start) + replacement + box.Text.Substring(start + length);
                        box.Select(start, replacement.Length);
                        position = start + replacement.Length;
                        end += replacement.Length - length;
                    }
                }
            }
        }

        /// <summary>
        /// Shows which dictionary and user lexicons the checker uses. Returns 0.
        /// </summary>
        public static short OptionsDlg(IntPtr parentHWnd)
        {
            string text;
            lock (p_Lock)
            {
                text = String.Format("Dictionary: {0}{1}{2}User words: {3}, corrections: {4}",
                    DictionaryFile, p_WordList == null ? " (not loaded)" : "", Environment.NewLine,
                    p_UserWords.Count, p_Corrections.Count);
            }
            Control owner = Control.FromHandle(parentHWnd);
            if (owner != null)
            {
                MessageBox.Show(owner, text, "Spelling options");
            }
            else
            {
                MessageBox.Show(text, "Spelling options");
            }
            return 0;
        }

        /// <summary>
        /// Reads the user lexicons named by UserLexPath and UserLexFiles (comma separated) in the
        /// registry tree. A line is an accepted word, or "misspelling TAB correction"; empty lines
        /// and lines starting with '#' are skipped. Missing settings or files are skipped.
        /// </summary>
        private static void LoadUserLexicons()
        {
            string path = null;
            string files = null;
            try
            {
                if (!String.IsNullOrEmpty(p_RegTreeName))
                {
                    path = Registry.GetValue(p_RegTreeName, "UserLexPath", null) as string;
                    files = Registry.GetValue(p_RegTreeName, "UserLexFiles", null) as string;
                }
            }
            catch (Exception)
            {
                return;
            }
            if (String.IsNullOrEmpty(path) || String.IsNullOrEmpty(files))
            {
                return;
            }
            foreach (string name in files.Split(','))
            {
                string file = Path.Combine(path, name.Trim());
                if (!File.Exists(file))
                {
                    continue;
                }
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                    {
                        p_Corrections[line.Substring(0, tab).Trim()] = line.Substring(tab + 1).Trim();
                    }
                    else
                    {
                        p_UserWords.Add(line);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first misspelt word starting in [from, end) of text. Words are runs of letters
        /// and digits with inner apostrophes; words holding a digit and whitespace-separated
        /// pieces that look like web or mail addresses are skipped. Call with p_Lock held.
        /// </summary>
        private static bool FindMisspelledWord(string text, int from, int end, out int start, out int length)
        {
            start = 0;
            length = 0;
            // Back up to the start of the whitespace-separated piece holding from, so an address is
            // recognised as a whole.
            int i = from;
            while (i > 0 && !Char.IsWhiteSpace(text[i - 1]))
            {
                i--;
            }
            while (i < end)
            {
                if (Char.IsWhiteSpace(text[i]))
                {
                    i++;
                    continue;
                }
                int pieceEnd = i;
                while (pieceEnd < text.Length && !Char.IsWhiteSpace(text[pieceEnd]))
                {
                    pieceEnd++;
                }
                if (!IsAddress(text.Substring(i, pieceEnd - i)))
                {
                    int j = i;
                    while (j < pieceEnd && j < end)
                    {
                        if (!Char.IsLetterOrDigit(text[j]))
                        {
                            j++;
                            continue;
                        }
                        int wordStart = j;
                        bool hasDigit = false;
                        while (j < pieceEnd && (Char.IsLetterOrDigit(text[j])
                            || (IsApostrophe(text[j]) && j + 1 < pieceEnd && Char.IsLetter(text[j + 1]) && j > wordStart)))
                        {
                            hasDigit |= Char.IsDigit(text[j]);
                            j++;
                        }
                        if (wordStart >= from && j <= end && !hasDigit && IsMisspelled(text.Substring(wordStart, j - wordStart)))
                        {
                            start = wordStart;
                            length = j - wordStart;
                            return true;
                        }
                    }
                }
                i = pieceEnd;
            }
            return false;
        }

        private static bool IsApostrophe(char c)
        {
            return c == '\'' || c == '\u2019';
        }

        private static bool IsAddress(string piece)
        {
            return piece.Contains("://") || piece.StartsWith("www.", StringComparison.OrdinalIgnoreCase) || piece.Contains("@");
        }

        private static bool IsMisspelled(string word)
        {
            if (p_UserWords.Contains(word) || p_IgnoreAll.Contains(word))
            {
                return false;
            }
            return !p_WordList.Check(word);
        }
    }
}
