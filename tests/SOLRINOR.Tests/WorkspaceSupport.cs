using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SOLRINOR;
using Xunit;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// For the spreadsheet and item-editor tests: the fixture's project opened in the main window,
    /// items added as the add-item job adds them, the tab editing an item, and answers to the
    /// modal dialogs a command shows.
    /// </summary>
    internal static class WorkspaceSupport
    {
        /// <summary>
        /// (Re)opens the open project through FormParent.OpenExistingProject, which closes it and
        /// puts up its spreadsheet (the first time by showing the main window); returns the
        /// project's record.
        /// </summary>
        public static ProfileInformation OpenInMainWindow(bool reopen = false)
        {
            ProfileInformation info = null;
            ProjectFixture.Ui(delegate
            {
                cdmProfile profile = cdmProfile.Instance;
                foreach (ProfileInformation pi in profile.Collection.GetCollectionProfiles())
                {
                    if (pi.ProfileName == profile.ProfileName)
                    {
                        info = pi;
                    }
                }
                if (!FormParent.Instance.Visible)
                {
                    // Start-up as the program does it (upload pane, home), which reopens the most
                    // recent project: this one.
                    FormParent.Instance.Show();
                }
                if (reopen || FormParent.Instance.workspace == null || cdmProfile.Instance.ProfileName != info.ProfileName)
                {
                    FormParent.Instance.OpenExistingProject(info);
                }
            });
            if (FormParent.Instance.workspace == null)
            {
                // The home tab says why the project did not open.
                string why = "";
                ProjectFixture.Ui(delegate
                {
                    foreach (Control c in FormParent.Instance.Controls.Find("labelError", true))
                    {
                        why += c.Text;
                    }
                    FrameHomeError error = find<FrameHomeError>(FormParent.Instance, e => true);
                    why += error == null ? "" : " " + error.Controls.Count;
                    foreach (Label l in allLabels(FormParent.Instance))
                    {
                        why += " | " + l.Text;
                    }
                });
                Assert.Fail("the project did not open: " + why);
            }
            return info;
        }

        /// <summary>
        /// One item per title, made from a small text file by cdmItem.BeginCreateNewItem into the
        /// project folder with the given description, added to the workspace and shown.
        /// </summary>
        public static cdmItem[] AddItems(string description, params string[] titles)
        {
            cdmProfile profile = cdmProfile.Instance;
            cdmItem[] items = new cdmItem[titles.Length];
            for (int i = 0; i < titles.Length; i++)
            {
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
                File.WriteAllText(file, titles[i]);
                items[i] = cdmItem.EndCreateItem(cdmItem.BeginCreateNewItem(null, file, profile.Collection,
                    profile.ProfileLocation, false, true, null));
                File.Delete(file);
                items[i].SetMetadata("title", titles[i]);
                items[i].SetMetadata("descri", description);
                items[i].SaveMetadata();
            }
            ProjectFixture.Ui(delegate
            {
                profile.WorkspaceItems.AddItem(items);
                profile.WorkspaceItems.Save();
                FormParent.Instance.workspace.LoadView();
            });
            return items;
        }

        /// <summary>
        /// Opens the item's tab as the spreadsheet does and waits until its fields are loaded.
        /// </summary>
        public static FrameSingleItemEditor OpenTab(cdmItem item)
        {
            FrameSingleItemEditor editor = null;
            ProjectFixture.Ui(delegate
            {
                FormParent.Instance.LoadItemTab(item);
                editor = find<FrameSingleItemEditor>(FormParent.Instance, e => e.MainItem == item);
            });
            Assert.NotNull(editor);
            WaitFor(() => !editor.metaFieldsEditor.LoadingItem);
            return editor;
        }

        /// <summary>
        /// The editor's field grid and the row of a field.
        /// </summary>
        public static DataGridViewRow FieldRow(FrameSingleItemEditor editor, string nick)
        {
            DataGridView grid = (DataGridView)editor.metaFieldsEditor.Controls.Find("dataGridViewMetadata", true)[0];
            foreach (DataGridViewRow row in grid.Rows)
            {
                object[] tag = row.Tag as object[];
                if (tag != null && tag[0] is cdmMetadata && ((cdmMetadata)tag[0]).NickName == nick)
                {
                    return row;
                }
            }
            throw new InvalidOperationException("no row for " + nick);
        }

        public static int FieldIndex(string nick)
        {
            cdmMetadata[] fields = cdmProfile.Instance.Collection.MetadataFields;
            for (int i = 0; i < fields.Length; i++)
            {
                if (fields[i].NickName == nick)
                {
                    return i;
                }
            }
            throw new InvalidOperationException("no field " + nick);
        }

        /// <summary>
        /// Runs a command on the UI thread; each modal window it opens (dialogs and message boxes)
        /// is handed in turn to the next step, from a UI timer. Returns the texts of the message
        /// boxes shown. A window left over after the steps is closed, so nothing waits.
        /// </summary>
        public static List<string> Answering(Action command, params Action<Form>[] steps)
        {
            List<string> messages = new List<string>();
            ProjectFixture.Ui(delegate
            {
                HashSet<Form> seen = new HashSet<Form>();
                int next = 0;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    foreach (Form f in new List<Form>(openModals()))
                    {
                        if (seen.Contains(f))
                        {
                            continue;
                        }
                        seen.Add(f);
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null)
                        {
                            messages.Add((string)text.GetValue(f));
                        }
                        // Run after this tick, so a window the step opens gets ticks of its own.
                        Action<Form> step = next < steps.Length ? steps[next++] : (Action<Form>)(w => w.Close());
                        f.BeginInvoke((MethodInvoker)delegate { step(f); });
                        return;
                    }
                };
                timer.Start();
                try
                {
                    command();
                }
                finally
                {
                    timer.Stop();
                    timer.Dispose();
                }
            });
            return messages;
        }

        private static IEnumerable<Form> openModals()
        {
            foreach (Form f in Application.OpenForms)
            {
                if (f.Visible && f.Modal)
                {
                    yield return f;
                }
            }
        }

        /// <summary>
        /// Types a new value into a field's cell of the item tab's grid, as a user edits it (on the UI thread).
        /// </summary>
        public static void EditField(FrameSingleItemEditor editor, string nick, string text)
        {
            DataGridViewRow row = FieldRow(editor, nick);
            row.DataGridView.CurrentCell = row.Cells[1];
            row.DataGridView.BeginEdit(false);
            row.DataGridView.EditingControl.Text = text;
            row.DataGridView.EndEdit();
        }

        public static void Ui(Action action)
        {
            ProjectFixture.Ui(action);
        }

        /// <summary>
        /// Lets the UI thread work until the condition holds (at most the given seconds).
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            bool done = false;
            while (!done && DateTime.Now < end)
            {
                ProjectFixture.Ui(delegate { done = condition(); });
                if (!done)
                {
                    Thread.Sleep(100);
                }
            }
            Assert.True(done, "timed out waiting");
        }

        public static T find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T t = c as T;
                if (t != null && match(t))
                {
                    return t;
                }
                T found = find(c, match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static IEnumerable<Label> allLabels(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is Label)
                {
                    yield return (Label)c;
                }
                foreach (Label l in allLabels(c))
                {
                    yield return l;
                }
            }
        }

        /// <summary>
        /// Every shown label, button, check box and radio button is at least a line high and holds
        /// its text in the lines it has room for, and no two shown controls of one container overlap.
        /// </summary>
        public static void AssertLaidOut(Control parent, string where)
        {
            List<Control> shown = parent.Controls.Cast<Control>().Where(c => c.Visible).ToList();
            foreach (Control c in shown)
            {
                if ((c is Label || c is ButtonBase) && c.Text.Length > 0)
                {
                    int lines = Math.Max(1, c.Height / c.Font.Height);
                    // Mono gives a button's preferred size only while it sizes itself.
                    Rectangle was = c.Bounds;
                    bool auto = c.AutoSize;
                    c.AutoSize = c is ButtonBase;
                    Size need = c.GetPreferredSize(new Size(lines > 1 ? c.Width : 0, 0));
                    c.AutoSize = auto;
                    c.Bounds = was;
                    Assert.True(c.Height >= c.Font.Height && need.Width <= c.Width && need.Height / c.Font.Height <= lines,
                        string.Format("{0}: {1} '{2}' is {3}, needs {4}", where, c.Name, c.Text, c.Size, need));
                }
                Control over = shown.FirstOrDefault(o => o != c && o.Bounds.IntersectsWith(c.Bounds));
                Assert.True(over == null, string.Format("{0}: {1} {2} overlaps {3}", where, c.Name, c.Bounds, over));
                if (c is Panel || c is GroupBox || c is Form)
                {
                    AssertLaidOut(c, where);
                }
            }
        }

        /// <summary>
        /// The parent's controls and all theirs, each before its own.
        /// </summary>
        public static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in AllControls(c))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// The first control of the type (with the name, unless name is null) among AllControls, or null.
        /// </summary>
        public static T FindControl<T>(Control parent, string name) where T : Control
        {
            foreach (Control c in AllControls(parent))
            {
                if (c is T && (name == null || c.Name == name))
                {
                    return (T)c;
                }
            }
            return null;
        }

        public static T Named<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
