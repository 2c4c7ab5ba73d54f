/*
 * Shows a compound object's structure as an editable tree and as thumbnails, and reports which
 * part the user selects. The constructor fills the tree from the object. Each rename, add, delete,
 * move or drop changes the TreeNodes first; structureChanged then writes the whole tree back
 * through PushStructure and marks the object dirty. The object's page-added and page-deleted
 * events rebuild the tree in the other direction, hopping to the UI thread when needed. The
 * thumbnail view reads its order from the tree and fetches missing icons asynchronously. The
 * shared p_loading flag keeps selections made by code from raising the selection events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Common;

namespace SOLRINOR
{
    /// <summary>
    /// Left pane of a compound object's item tab. It shows the object's structure as a tree (the
    /// object, its pages and, for a monograph, its nodes) or as thumbnails, and raises an event
    /// when the object or one of its pages is selected. In the tree the user renames pages and
    /// nodes, adds nodes, deletes pages and reorders pages and nodes (buttons or drag and drop).
    /// Each change made in the tree is written into the object (PushStructure), so the other views
    /// and the save show the structure the tree shows.
    /// </summary>
    public class FrameCmpdObjectViewer : Form
    {
        public delegate void CompoundObjectSelectedDelegate(cdmItem item);
        public delegate void CompoundObjectPageSelectedDelegate(cdmCompoundObject.Page page);

        /// <summary>
        /// The compound object itself was selected.
        /// </summary>
        public event CompoundObjectSelectedDelegate CompoundObjectSelected;

        /// <summary>
        /// One page of the compound object was selected.
        /// </summary>
        public event CompoundObjectPageSelectedDelegate CompoundObjectPageSelected;

        /// <summary>
        /// Side in pixels of the square thumbnails; the image list uses it and setIcon fits every
        /// icon into it.
        /// </summary>
        private const int IconSize = 96;
        /// <summary>
        /// Only warnings are written through this switch: an icon fetch that could not start or
        /// finish.
        /// </summary>
        private static TraceSwitch tsFrameCmpdObjectViewer =
            new TraceSwitch("FrameCmpdObjectViewer", "Compound object structure and icons view");

        private cdmCompoundObject p_cpd;
        private FrameSingleItemEditor p_owner;
        /// <summary>
        /// Documents (with picture cubes and postcards) and monographs can change their pages;
        /// PDF documents and finding aids keep the structure they were built with.
        /// </summary>
        private bool p_structureEditable;
        /// <summary>
        /// Set while the views are filled, so selections made by code raise no events.
        /// </summary>
        private bool p_loading;
        /// <summary>
        /// Counter for image-list keys; it is never reset when the list is cleared, so a key is
        /// never reused.
        /// </summary>
        private int p_iconKey;

        private ToolStrip toolStripStructure;
        private ToolStripButton toolStripButtonAddPage;
        private ToolStripButton toolStripButtonAddNode;
        private ToolStripButton toolStripButtonRename;
        private ToolStripButton toolStripButtonDelete;
        private ToolStripButton toolStripButtonMoveUp;
        private ToolStripButton toolStripButtonMoveDown;
        private TreeView treeViewStructure;
        private ListView listViewIcons;
        private ImageList imageListIcons;
        private ContextMenuStrip contextMenuStructure;
        private ToolStripMenuItem menuItemRename;
        private ToolStripMenuItem menuItemAddNode;
        private ToolStripMenuItem menuItemDelete;
        private ToolStripMenuItem menuItemMoveUp;
        private ToolStripMenuItem menuItemMoveDown;

        public FrameCmpdObjectViewer(cdmCompoundObject cpd, FrameSingleItemEditor owner)
        {
            // Every method below dereferences p_cpd without checking it.
            if (null == cpd)
            {
                throw new ArgumentNullException("cpd");
            }
            // The tree inherits this font, and newTreeNode derives the bold fonts for nodes and
            // the object from it.
            Font messageBoxFont = SystemFonts.MessageBoxFont;
            Font = new Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style);

            InitializeComponent();

            p_cpd = cpd;
            p_owner = owner;
            // cdmPictureCube and cdmPostCard are documents too.
            p_structureEditable = (cpd is cdmDocument) || (cpd is cdmMonograph);
            // Add Node is only offered for monographs; Rename stays available for every kind of
            // object, while adding pages and dropping need an editable structure.
            toolStripButtonAddNode.Visible = cpd is cdmMonograph;
            menuItemAddNode.Visible = cpd is cdmMonograph;
            toolStripButtonAddPage.Visible = p_structureEditable;
            treeViewStructure.AllowDrop = p_structureEditable;

            // Both events share one handler that rebuilds the views; Dispose removes them again.
            p_cpd.OnPageAdded += cpd_PagesChanged;
            p_cpd.OnPageDeleted += cpd_PagesChanged;

            // With a null selection the root is selected, and p_loading keeps that selection from
            // raising an event.
            loadTree(null);
            DisplayStructure();
        }

        #region Public interface

        /// <summary>
        /// Writes the structure shown in the tree (page order, nodes and their titles) into the
        /// compound object. Called after each change in the tree and before the object is saved.
        /// </summary>
        public void PushStructure()
        {
            // Nothing is written for a fixed structure or an object without a page list, so the
            // object keeps what it has.
            if (!p_structureEditable || 0 == treeViewStructure.Nodes.Count || null == p_cpd.Pages)
            {
                return;
            }
            TreeNode root = treeViewStructure.Nodes[0];
            // The snapshot is taken before the object is cleared, so pages the tree lacks can be
            // put back afterwards.
            List<cdmCompoundObject.Page> before = new List<cdmCompoundObject.Page>(p_cpd.Pages);
            List<cdmCompoundObject.Page> pushed = new List<cdmCompoundObject.Page>();

            // A monograph is rebuilt as a nested tree starting at its root node; any other object
            // gets a flat list taken from the root's direct children.
            cdmMonograph mono = p_cpd as cdmMonograph;
            if (null != mono)
            {
                mono.Clear();
                pushMonographNodes(mono, root.Nodes, mono.RootNode, pushed);
            }
            else
            {
                p_cpd.Clear();
                foreach (TreeNode node in root.Nodes)
                {
                    // Outside monographs the root's children are always pages, because loadTree
                    // adds only pages there and addNode refuses other objects.
                    cdmCompoundObject.Page page = (cdmCompoundObject.Page)node.Tag;
                    p_cpd.AddPage(page);
                    pushed.Add(page);
                }
            }

            // A page the tree does not show (added while the tree was not refreshed) is kept at
            // the end rather than dropped.
            foreach (cdmCompoundObject.Page page in before)
            {
                // Example: the object held A, B, C and the tree shows C, A; after the loop above
                // the object holds C, A, and B is appended here, giving C, A, B (in a monograph B
                // goes under the root node).
                if (!pushed.Contains(page))
                {
                    if (null != mono)
                    {
                        mono.AddPageChild(page, mono.RootNode);
                    }
                    else
                    {
                        p_cpd.AddPage(page);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the structure tree.
        /// </summary>
        public void DisplayStructure()
        {
            listViewIcons.Visible = false;
            treeViewStructure.Visible = true;
            toolStripStructure.Visible = true;
            updateCommands();
        }

        /// <summary>
        /// Shows the object and its pages as thumbnails, in the order of the structure tree.
        /// </summary>
        public void DisplayIcons()
        {
            loadIcons();
            treeViewStructure.Visible = false;
            toolStripStructure.Visible = false;
            listViewIcons.Visible = true;
        }

        #endregion

        #region Filling the views

        /// <summary>
        /// The tag is the page, monograph node or compound object itself; later code identifies
        /// nodes by that reference. Nodes and the object are bold, pages regular.
        /// </summary>
        private TreeNode newTreeNode(object tag)
        {
            TreeNode node = new TreeNode();
            node.Tag = tag;
            cdmCompoundObject.Page page = tag as cdmCompoundObject.Page;
            cdmMonograph.MonographNode monoNode = tag as cdmMonograph.MonographNode;
            if (null != page)
            {
                node.Text = page.Title;
            }
            else if (null != monoNode)
            {
                node.Text = monoNode.Title;
                node.NodeFont = new Font(treeViewStructure.Font, FontStyle.Bold);
            }
            else
            {
                node.Text = p_cpd.ReturnTitle(true);
                node.NodeFont = new Font(treeViewStructure.Font, FontStyle.Bold);
            }
            return node;
        }

        /// <summary>
        /// Recurses only into monograph nodes, so pages are always leaves of the tree.
        /// </summary>
        private void addMonographNodes(TreeNodeCollection nodes, INode parent)
        {
            foreach (INode child in parent.DirectChildren)
            {
                TreeNode node = newTreeNode(child.Data);
                nodes.Add(node);
                if (child.Data is cdmMonograph.MonographNode)
                {
                    addMonographNodes(node.Nodes, child);
                }
            }
        }

        /// <summary>
        /// Mirrors addMonographNodes. Each tree node's own MonographNode is added back, so renamed
        /// titles carry over, and the INode returned by AddNodeChild becomes the parent for its
        /// children.
        /// </summary>
        private void pushMonographNodes(cdmMonograph mono, TreeNodeCollection nodes, INode parent,
            List<cdmCompoundObject.Page> pushed)
        {
            foreach (TreeNode node in nodes)
            {
                cdmCompoundObject.Page page = node.Tag as cdmCompoundObject.Page;
                if (null != page)
                {
                    mono.AddPageChild(page, parent);
                    pushed.Add(page);
                }
                else
                {
                    INode child = mono.AddNodeChild((cdmMonograph.MonographNode)node.Tag, parent);
                    pushMonographNodes(mono, node.Nodes, child, pushed);
                }
            }
        }

        /// <summary>
        /// Fills the tree from the compound object and selects the node carrying select (the
        /// object when it is gone or null).
        /// </summary>
        private void loadTree(object select)
        {
            // Selections made while filling raise no events; finally clears the flag even if
            // filling throws.
            p_loading = true;
            try
            {
                treeViewStructure.BeginUpdate();
                treeViewStructure.Nodes.Clear();
                TreeNode root = newTreeNode(p_cpd);
                treeViewStructure.Nodes.Add(root);
                if (null != p_cpd.Pages)
                {
                    cdmMonograph mono = p_cpd as cdmMonograph;
                    if (null != mono)
                    {
                        addMonographNodes(root.Nodes, mono.RootNode);
                    }
                    else
                    {
                        foreach (cdmCompoundObject.Page page in p_cpd.Pages)
                        {
                            root.Nodes.Add(newTreeNode(page));
                        }
                    }
                }
                treeViewStructure.ExpandAll();
                // findNode compares by reference, so a page deleted from the object is not found,
                // and the root is selected instead.
                TreeNode selected = (null == select) ? null : findNode(treeViewStructure.Nodes, select);
                treeViewStructure.SelectedNode = selected ?? root;
                treeViewStructure.EndUpdate();
            }
            finally
            {
                p_loading = false;
            }
            // Called after the flag is cleared, so the buttons match the rebuilt tree and its
            // selection.
            updateCommands();
        }

        /// <summary>
        /// Depth-first, parents before children; returns the first node whose tag is the same
        /// reference.
        /// </summary>
        private static TreeNode findNode(TreeNodeCollection nodes, object tag)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag == tag)
                {
                    return node;
                }
                TreeNode found = findNode(node.Nodes, tag);
                if (null != found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Same depth-first order in which PushStructure hands pages to the object, so thumbnails
        /// follow the saved page order.
        /// </summary>
        private static void collectPages(TreeNodeCollection nodes, List<cdmCompoundObject.Page> pages)
        {
            foreach (TreeNode node in nodes)
            {
                cdmCompoundObject.Page page = node.Tag as cdmCompoundObject.Page;
                if (null != page)
                {
                    pages.Add(page);
                }
                collectPages(node.Nodes, pages);
            }
        }

        /// <summary>
        /// Fills the icon view: the object first, then its pages in tree order. Icons not yet in
        /// memory are fetched in the background and shown when they arrive.
        /// </summary>
        private void loadIcons()
        {
            // Items carry the same tags as tree nodes (the object or a page), so raiseSelection
            // serves both views.
            p_loading = true;
            try
            {
                listViewIcons.BeginUpdate();
                listViewIcons.Items.Clear();
                imageListIcons.Images.Clear();
                addIconItem(p_cpd, p_cpd.ReturnTitle(true), p_cpd);
                List<cdmCompoundObject.Page> pages = new List<cdmCompoundObject.Page>();
                // Reads the tree, not the object; the two agree because every tree change is
                // pushed.
                collectPages(treeViewStructure.Nodes, pages);
                foreach (cdmCompoundObject.Page page in pages)
                {
                    addIconItem(page.Item, page.Title, page);
                }
                listViewIcons.EndUpdate();
            }
            finally
            {
                p_loading = false;
            }
        }

        /// <summary>
        /// The item is listed at once without a picture. A null item stays text-only, a cached icon
        /// is drawn straight away, and otherwise the fetch runs in the background.
        /// </summary>
        private void addIconItem(cdmItem item, string text, object tag)
        {
            ListViewItem listItem = new ListViewItem(text);
            listItem.Tag = tag;
            listViewIcons.Items.Add(listItem);
            if (null == item)
            {
                return;
            }
            if (null != item.IconImage)
            {
                setIcon(listItem, item.IconImage);
                return;
            }
            try
            {
                // The callback captures this item and list entry, so a late icon lands on the
                // entry it was fetched for.
                item.BeginReturnIcon(delegate(IAsyncResult async) { iconFetched(async, item, listItem); }, listItem);
            }
            catch (WebException e)
            {
                Trace.WriteLineIf(tsFrameCmpdObjectViewer.TraceWarning,
                    string.Format("FrameCmpdObjectViewer::addIconItem no icon for {0}: {1}", text, e.Message));
            }
            catch (IOException e)
            {
                Trace.WriteLineIf(tsFrameCmpdObjectViewer.TraceWarning,
                    string.Format("FrameCmpdObjectViewer::addIconItem no icon for {0}: {1}", text, e.Message));
            }
        }

        /// <summary>
        /// Runs on the thread that finished the fetch; the icon is drawn on the UI thread.
        /// </summary>
        private void iconFetched(IAsyncResult async, cdmItem item, ListViewItem listItem)
        {
            Image icon;
            try
            {
                // Any failure in finishing the fetch is logged and the entry stays without a
                // picture.
                icon = item.EndReturnIcon(async);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(tsFrameCmpdObjectViewer.TraceWarning,
                    string.Format("FrameCmpdObjectViewer::iconFetched {0}", e.Message));
                return;
            }
            // BeginInvoke needs a live window handle, so a form that is closed or not yet shown
            // gets no icon.
            if (null == icon || IsDisposed || !IsHandleCreated)
            {
                return;
            }
            BeginInvoke(new MethodInvoker(delegate
            {
                // Checked again on the UI thread: the form may have closed, or loadIcons may have
                // cleared the list, which detaches this entry from listViewIcons.
                if (!IsDisposed && listItem.ListView == listViewIcons)
                {
                    setIcon(listItem, icon);
                }
            }));
        }

        /// <summary>
        /// Draws the icon into a square of IconSize, keeping its proportions.
        /// </summary>
        private void setIcon(ListViewItem listItem, Image icon)
        {
            Bitmap thumb = new Bitmap(IconSize, IconSize);
            using (Graphics g = Graphics.FromImage(thumb))
            {
                g.Clear(listViewIcons.BackColor);
                // Example: a 200x100 icon gives scale min(1, 0.48, 0.96) = 0.48, drawn 96x48 at
                // (0, 24); a 40x30 icon keeps scale 1 and is centred at (28, 33); the cap at 1
                // means icons are never enlarged.
                float scale = Math.Min(1f, Math.Min((float)IconSize / icon.Width, (float)IconSize / icon.Height));
                // Max keeps at least one pixel: a 1000x5 icon scales to 96x0.48, which truncates
                // to 0 and becomes 1.
                int width = Math.Max(1, (int)(icon.Width * scale));
                int height = Math.Max(1, (int)(icon.Height * scale));
                g.DrawImage(icon, (IconSize - width) / 2, (IconSize - height) / 2, width, height);
            }
            string key = string.Format("icon{0}", ++p_iconKey);
            imageListIcons.Images.Add(key, thumb);
            listItem.ImageKey = key;
        }

        /// <summary>
        /// Pages were added to or deleted from the object: show its structure again.
        /// </summary>
        private void cpd_PagesChanged()
        {
            // Calls posted with BeginInvoke can arrive after the form is disposed.
            if (IsDisposed)
            {
                return;
            }
            // When the event arrives off the UI thread, the handler posts itself back to the UI
            // thread and returns.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(cpd_PagesChanged));
                return;
            }
            // The tag is taken before the rebuild so the same page or node can be selected again.
            object selected = (null == treeViewStructure.SelectedNode) ? null : treeViewStructure.SelectedNode.Tag;
            loadTree(selected);
            // The selected page may be gone: the editors then move to the object itself.
            if (selected is cdmCompoundObject.Page && null == findNode(treeViewStructure.Nodes, selected))
            {
                raiseSelection(p_cpd);
            }
            // A hidden icon view is not refreshed here; DisplayIcons reloads it when it is shown.
            if (listViewIcons.Visible)
            {
                loadIcons();
            }
        }

        #endregion

        #region Selection

        /// <summary>
        /// A page raises the page event and the compound object raises the object event with p_cpd;
        /// a monograph node matches neither, so selecting one raises nothing.
        /// </summary>
        private void raiseSelection(object tag)
        {
            cdmCompoundObject.Page page = tag as cdmCompoundObject.Page;
            if (null != page)
            {
                if (null != CompoundObjectPageSelected)
                {
                    CompoundObjectPageSelected(page);
                }
            }
            else if (tag is cdmCompoundObject)
            {
                if (null != CompoundObjectSelected)
                {
                    CompoundObjectSelected(p_cpd);
                }
            }
        }

        private void treeViewStructure_AfterSelect(object sender, TreeViewEventArgs e)
        {
            updateCommands();
            // Only the user's selections are reported (not the one the tree makes when it is
            // first shown).
            if (!p_loading && null != e.Node && TreeViewAction.Unknown != e.Action)
            {
                raiseSelection(e.Node.Tag);
            }
        }

        private void listViewIcons_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the selection also fires this event with no items selected; that is
            // ignored.
            if (!p_loading && 0 < listViewIcons.SelectedItems.Count)
            {
                raiseSelection(listViewIcons.SelectedItems[0].Tag);
            }
        }

        private void treeViewStructure_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A right click selects the node the context menu is for.
            if (MouseButtons.Right == e.Button)
            {
                // Selected by code, so AfterSelect reports TreeViewAction.Unknown: the commands
                // are updated but no selection event is raised.
                treeViewStructure.SelectedNode = e.Node;
            }
        }

        #endregion

        #region Editing the structure

        /// <summary>
        /// False for null and for the root, which carries the compound object.
        /// </summary>
        private bool isPageOrNode(TreeNode node)
        {
            return null != node && (node.Tag is cdmCompoundObject.Page || node.Tag is cdmMonograph.MonographNode);
        }

        /// <summary>
        /// Reads only the tree's selection. Rename is allowed in any structure, delete and move
        /// only in editable ones, and the &amp;&amp; stops before node.PrevNode or node.NextNode
        /// when node is null.
        /// </summary>
        private void updateCommands()
        {
            TreeNode node = treeViewStructure.SelectedNode;
            bool pageOrNode = isPageOrNode(node);
            bool movable = p_structureEditable && pageOrNode;

            toolStripButtonRename.Enabled = menuItemRename.Enabled = pageOrNode;
            toolStripButtonDelete.Enabled = menuItemDelete.Enabled = movable;
            toolStripButtonMoveUp.Enabled = menuItemMoveUp.Enabled = movable && null != node.PrevNode;
            toolStripButtonMoveDown.Enabled = menuItemMoveDown.Enabled = movable && null != node.NextNode;
            // Add Node does not depend on the selection; addNode falls back to the root.
            toolStripButtonAddNode.Enabled = menuItemAddNode.Enabled = p_cpd is cdmMonograph;
        }

        /// <summary>
        /// The tree is written first so the dirty object already holds the new structure.
        /// </summary>
        private void structureChanged()
        {
            PushStructure();
            p_cpd.IsItemDirty = true;
            updateCommands();
        }

        /// <summary>
        /// Selects a node after an edit without raising a selection event; AfterSelect still
        /// refreshes the commands.
        /// </summary>
        private void selectSilently(TreeNode node)
        {
            p_loading = true;
            try
            {
                treeViewStructure.SelectedNode = node;
            }
            finally
            {
                p_loading = false;
            }
        }

        private void renameSelected(object sender, EventArgs e)
        {
            TreeNode node = treeViewStructure.SelectedNode;
            if (isPageOrNode(node))
            {
                // Label editing is switched on just for this edit and off again in AfterLabelEdit,
                // so clicking a label does not start an edit.
                treeViewStructure.LabelEdit = true;
                node.BeginEdit();
            }
        }

        private void treeViewStructure_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Only page and node titles belong to the structure; the object's title is metadata.
            if (!isPageOrNode(e.Node))
            {
                e.CancelEdit = true;
            }
        }

        private void treeViewStructure_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            treeViewStructure.LabelEdit = false;
            // A null label means the user cancelled the edit or left the text unchanged.
            if (null == e.Label)
            {
                return;
            }
            string title = e.Label.Trim();
            cdmCompoundObject.Page page = e.Node.Tag as cdmCompoundObject.Page;
            int maximum = (null != page) ? cdmCompoundObject.MaximumCharactersInPageTitle
                                         : cdmMonograph.MaximumCharactersInNodeTitle;
            // Length is checked after trimming, so "   " counts as 0 characters and is rejected.
            if (0 == title.Length || maximum < title.Length)
            {
                // Cancelling keeps the node's previous text.
                e.CancelEdit = true;
                SOLRINORMessageBox.ShowError(string.Format("A title must have 1 to {0} characters.", maximum));
                return;
            }
            if (null != page)
            {
                page.Title = e.Label;
            }
            else
            {
                ((cdmMonograph.MonographNode)e.Node.Tag).Title = e.Label;
            }
            // Titles are part of the structure: the push writes them and marks the object dirty.
            structureChanged();
        }

        private void addPage(object sender, EventArgs e)
        {
            // The dialog tells how pages are added (from the project spreadsheet) and may add a
            // node to a monograph, so the object first takes the tree and the tree is then read
            // back from the object.
            object selected = (null == treeViewStructure.SelectedNode) ? null : treeViewStructure.SelectedNode.Tag;
            PushStructure();
            using (DialogAddPageWarning dialog = new DialogAddPageWarning(p_cpd, p_cpd is cdmMonograph))
            {
                dialog.ShowDialog(this);
            }
            // Rebuilt from the object, since the dialog may have changed it; the earlier selection
            // is kept when it still exists.
            loadTree(selected);
        }

        private void addNode(object sender, EventArgs e)
        {
            // The handler is also wired to the context menu, so it checks the object's type
            // itself.
            if (!(p_cpd is cdmMonograph))
            {
                return;
            }
            using (DialogCreateNode dialog = new DialogCreateNode())
            {
                if (DialogResult.OK != dialog.ShowDialog(this))
                {
                    return;
                }
                TreeNode node = newTreeNode(new cdmMonograph.MonographNode(dialog.NodeName));
                // With nothing selected the node goes under the object.
                TreeNode selected = treeViewStructure.SelectedNode ?? treeViewStructure.Nodes[0];
                // After a page the node becomes its next sibling; in a node or the object, its
                // last child.
                if (selected.Tag is cdmCompoundObject.Page)
                {
                    // A page is never the root, so it always has a parent.
                    selected.Parent.Nodes.Insert(selected.Index + 1, node);
                }
                else
                {
                    selected.Nodes.Add(node);
                    selected.Expand();
                }
                selectSilently(node);
                structureChanged();
            }
        }

        private void deleteSelected(object sender, EventArgs e)
        {
            TreeNode node = treeViewStructure.SelectedNode;
            if (!p_structureEditable || !isPageOrNode(node))
            {
                return;
            }

            cdmMonograph.MonographNode monoNode = node.Tag as cdmMonograph.MonographNode;
            if (null != monoNode)
            {
                // A node with children is refused, so deleting it never removes pages along with
                // it.
                if (0 < node.Nodes.Count)
                {
                    SOLRINORMessageBox.ShowError(string.Format(
                        "The node \"{0}\" is not empty. Move or delete its pages and nodes first.", monoNode.Title));
                    return;
                }
                // The node is removed from the tree only; structureChanged writes the object
                // without it.
                TreeNode parent = node.Parent;
                node.Remove();
                selectSilently(parent);
                structureChanged();
                return;
            }

            cdmCompoundObject.Page page = (cdmCompoundObject.Page)node.Tag;
            DialogResult answer = MessageBox.Show(this,
                string.Format("Delete the page \"{0}\"? Its files are removed from the project.", page.Title),
                Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (DialogResult.Yes != answer)
            {
                return;
            }
            // The object takes the tree first: deleting saves its structure.
            PushStructure();
            try
            {
                // On success the object's OnPageDeleted event runs cpd_PagesChanged, which
                // rebuilds the tree.
                p_cpd.DeletePage(page);
            }
            catch (IOException ioe)
            {
                SOLRINORMessageBox.ShowError(ioe.Message);
                // The tree is rebuilt from the object, which holds the pushed structure, and the
                // page stays selected.
                loadTree(page);
            }
            catch (UnauthorizedAccessException uae)
            {
                SOLRINORMessageBox.ShowError(uae.Message);
                loadTree(page);
            }
            // On success OnPageDeleted has already shown the structure again.
        }

        /// <summary>
        /// Moves only among siblings and never changes the parent. Example: siblings A, B, C with B
        /// selected and offset -1 give index 0, so B is removed and inserted first: B, A, C.
        /// </summary>
        private void moveSelected(int offset)
        {
            TreeNode node = treeViewStructure.SelectedNode;
            if (!p_structureEditable || !isPageOrNode(node))
            {
                return;
            }
            // isPageOrNode excludes the root, so Parent is never null here.
            TreeNodeCollection siblings = node.Parent.Nodes;
            int index = node.Index + offset;
            // Moving the first sibling up or the last one down does nothing.
            if (index < 0 || index >= siblings.Count)
            {
                return;
            }
            node.Remove();
            siblings.Insert(index, node);
            selectSilently(node);
            structureChanged();
        }

        private void moveUp(object sender, EventArgs e)
        {
            moveSelected(-1);
        }

        private void moveDown(object sender, EventArgs e)
        {
            moveSelected(1);
        }

        private void contextMenuStructure_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            updateCommands();
            // The menu edits the tree, so it stays closed while the thumbnails are shown.
            e.Cancel = !treeViewStructure.Visible;
        }

        #endregion

        #region Drag and drop

        private void treeViewStructure_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            if (p_structureEditable && isPageOrNode(node))
            {
                // The TreeNode itself is the drag data; the root cannot be dragged.
                DoDragDrop(node, DragDropEffects.Move);
            }
        }

        private TreeNode dropTarget(DragEventArgs e, out TreeNode dragged)
        {
            // Null means no drop: foreign data, no node under the pointer, a node from another
            // tree, or the dragged node itself.
            dragged = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            TreeNode target = treeViewStructure.GetNodeAt(treeViewStructure.PointToClient(new Point(e.X, e.Y)));
            if (null == dragged || null == target || dragged.TreeView != treeViewStructure || dragged == target)
            {
                return null;
            }
            // A node cannot go inside itself.
            for (TreeNode up = target.Parent; null != up; up = up.Parent)
            {
                if (up == dragged)
                {
                    return null;
                }
            }
            return target;
        }

        private void treeViewStructure_DragOver(object sender, DragEventArgs e)
        {
            TreeNode dragged;
            // The cursor shows a move only where DragDrop would accept the drop.
            e.Effect = (null != dropTarget(e, out dragged)) ? DragDropEffects.Move : DragDropEffects.None;
        }

        private void treeViewStructure_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode dragged;
            TreeNode target = dropTarget(e, out dragged);
            if (null == target)
            {
                return;
            }
            // Removed before the target's index is read. Example: in A, B, C, dropping A on C
            // removes A, leaving C at index 1, so A is inserted there: B, A, C.
            dragged.Remove();
            // Dropped on a page: placed before it. On a node or the object: its last child.
            if (target.Tag is cdmCompoundObject.Page)
            {
                target.Parent.Nodes.Insert(target.Index, dragged);
            }
            else
            {
                // In a document only the root can be a non-page target, so a page dropped on the
                // object goes to the end.
                target.Nodes.Add(dragged);
                target.Expand();
            }
            selectSilently(dragged);
            structureChanged();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing stops the compound object from calling into a disposed form.
                p_cpd.OnPageAdded -= cpd_PagesChanged;
                p_cpd.OnPageDeleted -= cpd_PagesChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text-only tool strip button with the given click handler.
        /// </summary>
        private static ToolStripButton newButton(string text, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.DisplayStyle = ToolStripItemDisplayStyle.Text;
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Builds the controls in code. The fill-docked tree and list are added before the
        /// top-docked tool strip, so the strip is docked first and the visible view fills the rest;
        /// one handler serves both each button and its matching menu item.
        /// </summary>
        private void InitializeComponent()
        {
            toolStripButtonAddPage = newButton("Add Page", addPage);
            toolStripButtonAddNode = newButton("Add Node", addNode);
            toolStripButtonRename = newButton("Rename", renameSelected);
            toolStripButtonDelete = newButton("Delete", deleteSelected);
            toolStripButtonMoveUp = newButton("Up", moveUp);
            toolStripButtonMoveDown = newButton("Down", moveDown);
            toolStripStructure = new ToolStrip();
            treeViewStructure = new TreeView();
            listViewIcons = new ListView();
            imageListIcons = new ImageList();
            contextMenuStructure = new ContextMenuStrip();
            menuItemRename = new ToolStripMenuItem("&Rename", null, renameSelected);
            menuItemAddNode = new ToolStripMenuItem("Add &Node...", null, addNode);
            menuItemDelete = new ToolStripMenuItem("&Delete", null, deleteSelected);
            menuItemMoveUp = new ToolStripMenuItem("Move &Up", null, moveUp);
            menuItemMoveDown = new ToolStripMenuItem("Move Do&wn", null, moveDown);
            toolStripStructure.SuspendLayout();
            SuspendLayout();

            toolStripStructure.GripStyle = ToolStripGripStyle.Hidden;
            toolStripStructure.Dock = DockStyle.Top;
            toolStripStructure.LayoutStyle = ToolStripLayoutStyle.Flow;
            toolStripStructure.Name = "toolStripStructure";
            toolStripStructure.Items.AddRange(new ToolStripItem[] {
                toolStripButtonAddPage, toolStripButtonAddNode, toolStripButtonRename,
                toolStripButtonDelete, toolStripButtonMoveUp, toolStripButtonMoveDown });

            contextMenuStructure.Name = "contextMenuStructure";
            contextMenuStructure.Items.AddRange(new ToolStripItem[] {
                menuItemRename, menuItemAddNode, menuItemDelete, menuItemMoveUp, menuItemMoveDown });
            contextMenuStructure.Opening += contextMenuStructure_Opening;

            treeViewStructure.Dock = DockStyle.Fill;
            treeViewStructure.HideSelection = false;
            treeViewStructure.LabelEdit = false;
            treeViewStructure.Name = "treeViewStructure";
            treeViewStructure.ContextMenuStrip = contextMenuStructure;
            treeViewStructure.AfterSelect += treeViewStructure_AfterSelect;
            treeViewStructure.NodeMouseClick += treeViewStructure_NodeMouseClick;
            treeViewStructure.BeforeLabelEdit += treeViewStructure_BeforeLabelEdit;
            treeViewStructure.AfterLabelEdit += treeViewStructure_AfterLabelEdit;
            treeViewStructure.ItemDrag += treeViewStructure_ItemDrag;
            treeViewStructure.DragOver += treeViewStructure_DragOver;
            treeViewStructure.DragDrop += treeViewStructure_DragDrop;

            imageListIcons.ColorDepth = ColorDepth.Depth24Bit;
            imageListIcons.ImageSize = new Size(IconSize, IconSize);

            listViewIcons.Dock = DockStyle.Fill;
            listViewIcons.View = View.LargeIcon;
            listViewIcons.LargeImageList = imageListIcons;
            listViewIcons.MultiSelect = false;
            listViewIcons.HideSelection = false;
            listViewIcons.Name = "listViewIcons";
            listViewIcons.Visible = false;
            listViewIcons.SelectedIndexChanged += listViewIcons_SelectedIndexChanged;

            Controls.Add(treeViewStructure);
            Controls.Add(listViewIcons);
            Controls.Add(toolStripStructure);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Name = "FrameCmpdObjectViewer";
            Text = "FrameCmpdObjectViewer";

            toolStripStructure.ResumeLayout(false);
            toolStripStructure.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
