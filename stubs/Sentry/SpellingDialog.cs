// A stand-in replacing the outside Sentry spelling checker engine's built-in spelling dialog, for this
// project's Linux/Mono build: shows one misspelt word with suggestions; used by
// SpellingCheckerEngine.CheckCtrlDlgTmplt.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Sentry
{
    internal sealed class SpellingDialog : Form
    {
        private readonly TextBox p_ChangeTo = new TextBox();
        private readonly ListBox p_Suggestions = new ListBox();
        private string p_Replacement;
        private bool p_IgnoreAll;

        /// <summary>
        /// The text to put in place of the word, or null to leave it (Ignore / Ignore All).
        /// </summary>
        public string Replacement
        {
            get { return p_Replacement; }
        }

        /// <summary>
        /// True when the word is to be ignored for the rest of the session.
        /// </summary>
        public bool IgnoreAll
        {
            get { return p_IgnoreAll; }
        }

        public SpellingDialog(string word, string correction, IEnumerable<string> suggestions)
        {
            Text = "Spelling";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 220);

            Label notFound = new Label();
            notFound.Text = "Not in dictionary: " + word;
            notFound.SetBounds(10, 10, 360, 20);
            Label changeTo = new Label();
            changeTo.Text = "Change to:";
            changeTo.SetBounds(10, 36, 80, 20);
            p_ChangeTo.SetBounds(90, 34, 170, 20);
            p_Suggestions.SetBounds(10, 62, 250, 148);
            if (!String.IsNullOrEmpty(correction))
            {
                p_Suggestions.Items.Add(correction);
            }
            foreach (string s in suggestions)
            {
                if (!p_Suggestions.Items.Contains(s))
                {
                    p_Suggestions.Items.Add(s);
                }
            }
            p_ChangeTo.Text = (p_Suggestions.Items.Count > 0) ? (string)p_Suggestions.Items[0] : word;
            p_Suggestions.SelectedIndexChanged += delegate
            {
                if (p_Suggestions.SelectedItem != null)
                {
                    p_ChangeTo.Text = (string)p_Suggestions.SelectedItem;
                }
            };

            Button change = NewButton("&Change", 34);
            change.Click += delegate
            {
                p_Replacement = p_ChangeTo.Text;
                DialogResult = DialogResult.OK;
            };
            Button ignore = NewButton("&Ignore", 64);
            ignore.Click += delegate
            {
                DialogResult = DialogResult.OK;
            };
            Button ignoreAll = NewButton("Ignore &All", 94);
            ignoreAll.Click += delegate
            {
                p_IgnoreAll = true;
                DialogResult = DialogResult.OK;
            };
            Button cancel = NewButton("Cancel", 186);
            cancel.DialogResult = DialogResult.Cancel;
            CancelButton = cancel;
            AcceptButton = change;

            Controls.AddRange(new Control[] { notFound, changeTo, p_ChangeTo, p_Suggestions, change, ignore, ignoreAll, cancel });
        }

        private static Button NewButton(string text, int top)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(270, top, 100, 24);
            return button;
        }
    }
}
