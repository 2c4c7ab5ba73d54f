using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;

using CONTENTdm.Interfaces;

namespace SOLRINOR
{
    using Common;

    /// <summary>
    /// XML document written in CPD format
    /// </summary>
    [Serializable]
    public sealed class cdmMonograph : cdmCompoundObject
    {
        private const int MaxLevels = 9;

        /// <summary>
        /// The maximum number of characters allowed in a node title.
        /// </summary>
        public const int MaximumCharactersInNodeTitle = 256;

        [NonSerialized]
        private ITree p_MonographTree;

        private string DocumentType
        {
            get { return "Monograph"; }
        }

        /// <summary>
        /// Returns the RootNode of the tree for document-related manipulations
        /// </summary>
        public INode RootNode
        {
            get { return p_MonographTree.Root; }
        }

        /// <summary>
        /// Gets the number of pages in this monograph.
        /// </summary>
        public override int PageCount
        {
            get { return Pages.Length; }
        }

        #region constructors

        /// <summary>
        /// Creates a new cdString <see cref="cdmCompoundObject"/>
        /// </summary>
        /// <param name="coll">The collection in which this cdmCompoundObject is created.</param>
        public cdmMonograph(cdmCollection coll) : base (coll)
        {
            p_MonographTree = Common.NodeTree.NewTree();
        }

        /// <summary>
        /// Creates a new cdString <see cref="cdmCompoundObject"/> specifying a
        /// client provided type that implements System.Xml.XmlReader. This
        /// is useful, for example, when loading cpds that are referenced
        /// within search results.
        /// </summary>
        /// <param name="coll">The collection in which this cdmCompoundObject is created.</param>
        /// <param name="xmlReader">The xmlReader that will parse the responses to set up various
        /// cdmCompoundObject properties.</param>
        /// <remarks>The constructor itself will not call xmlReader.Read() so the reader is not
        /// initially open. The first call to cdmCompoundObject.Read within the constructor
        /// code itself will open the reader and place it on the first node.</remarks>
        public cdmMonograph(cdmCollection coll, XmlReader xmlReader): base(coll, xmlReader)
        {
            p_MonographTree = Common.NodeTree.NewTree();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Clears all items and nodes, effectively making this cdmCompoundObject
        /// look like a brand new instance.
        /// </summary>
        public override void Clear()
        {
            p_MonographTree.Clear();
            items.Clear();
        }

        /// <summary>
        /// Use AddPage unless the page being added is a complete item. Use AddPageComplete
        /// when you wish to add a page item to this cdmMonograph when the page is already
        /// a complete object, already in the proper place relative to its directory. 
        /// </summary>
        /// <remarks>This method sets the parent of the pageItem to this cdmMonograph. It
        /// also immediately saves this monograph to disk by calling SaveChanges.</remarks>
        public override void AddPageFull(cdmCompoundObject.Page pageItem)
        {
            // The page is moved into this object's directory before being linked, so the saved
            // pagefile name resolves there.
            pageItem.Item.Move(CompoundObjectDirectory);
            pageItem.Item.CmpdParent = this;

            AddPageChild(pageItem, this.RootNode);
            this.SaveDocument();

            OnAddedPage();
        }

        /// <summary>
        /// Adds a new page to the items collection which tracks the article.
        /// </summary>
        /// <param name="pageItem">Description of the page we're adding.</param>
        public override void AddPage(Page pageItem)
        {
            items.Add(pageItem);
        }

        /// <summary>
        /// Deletes page.
        /// </summary>
        public override void DeletePage(Page pageToRemove)
        {
            // The item is deleted before it is unlinked; a page not found in the list is only
            // traced, and the tree removal and save still run.
            pageToRemove.Item.Delete();

            bool bRemoved = this.items.Remove(pageToRemove);

            if (!bRemoved)
            {
                Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError,
                    "cdmMonograph::DeletePage could not find item to delete it.");
            }

            this.p_MonographTree.Remove(pageToRemove);

            SaveDocument();
            OnDeletePage();
        }

        /// <summary>
        /// Adds a page as the child of the specified reference node.
        /// </summary>
        /// <param name="pageItem">The page to add.</param>
        /// <param name="referenceNode">The parent node of the page we're adding.</param>
        public void AddPageChild(Page pageItem, INode referenceNode)
        {
            if (referenceNode == null)
            {
                throw (new ArgumentNullException("referenceNode"));
            }

            // The node is linked into the tree first, then added to the flat items list; both must
            // be kept in step for PageCount and saving.
            referenceNode.AddChild(pageItem);
            AddPage(pageItem);
        }

        /// <summary>
        /// Adds a page as the previous node of the specified reference node.
        /// </summary>
        /// <param name="pageItem">The page to add.</param>
        /// <param name="referenceNode">The page that will become the next sibling of the added
        /// page.</param>
        public void AddPagePrevious(Page pageItem, INode referenceNode)
        {
            referenceNode.InsertPrevious(pageItem);
            AddPage(pageItem);
        }

        /// <summary>
        /// Adds a page as the next node of the specified reference node.
        /// </summary>
        /// <param name="pageItem">The page to add.</param>
        /// <param name="referenceNode">The page we're adding's next sibling.</param>
        public void AddPageNext(Page pageItem, INode referenceNode)
        {
            referenceNode.InsertNext(pageItem);
            AddPage(pageItem);
        }

        /// <summary>
        /// Gets the number of files in a directory.
        /// </summary>
        /// <param name="dir">The directory to get an item count for.</param>
        /// <returns>An integer count of items inside the directory.</returns>
        public static int GetNumberOfFilesInDirectory(string dir)
        {
            int iCnt = 0;
            // Counts files in all subdirectories recursively, skipping files marked hidden; hidden
            // subdirectories are still searched.
            if (!Directory.Exists(dir))
            {
                throw (new DirectoryNotFoundException());
            }

            // iterate subdirectories
            foreach (string sSubDir in Directory.GetDirectories(dir))
            {
                iCnt += GetNumberOfFilesInDirectory(sSubDir);
            }

            // iterate file collection
            foreach (string s in Directory.GetFiles(dir))
            {
                FileAttributes fa = File.GetAttributes(s);
                if ((fa & FileAttributes.Hidden) == 0)
                {
                    iCnt++;
                }
            }
            return iCnt;
        }

        /// <summary>
        /// The object node (Page) that is index deep in the tree. 
        /// </summary>
        /// <param name="index">The offset from the root.</param>
        /// <returns>The data of the node that is index deep in the tree.</returns>
        public object ReturnItem(uint index)
        {
            INode n = RootNode;
            // The loop runs index + 1 times from the root, following only first children. Index 0
            // gives the root's first child, and a depth past the chain's end dereferences null.
            for (int i=0; i <= index; i++)
            {
                n = n.Child;
            }

            return n.Data;
        }

        /// <summary>
        /// Adds the specified node as a child of the specified parentNode.
        /// </summary>
        /// <param name="nodeTitle">The title of the node to create.</param>
        /// <param name="parentNode">The parent node that this child node will be added to.</param>
        /// <returns>The node instance wrapped by the INode instance that's returned.</returns>
        public INode AddNodeChild(string nodeTitle, INode parentNode)
        {
            MonographNode mono = new MonographNode(nodeTitle);
            // The wrapper keeps its own INode so callers can later attach children or siblings to
            // it.
            mono.Node = parentNode.AddChild(mono);
            return mono.Node;
        }

        /// <summary>
        /// Adds a MonographNode as a child of the specified parentNode. Clients should construct
        /// MonographNode instances and then pass them to this method as the monoNode parameter.
        /// </summary>
        /// <param name="monoNode">A previously constructed monograph node.</param>
        /// <param name="parentNode">The node to receive monoNode as a child.</param>
        /// <returns>The node instance wrapped by the INode instance that's returned.</returns>
        public INode AddNodeChild(MonographNode monoNode, INode parentNode)
        {
            monoNode.Node = parentNode.AddChild(monoNode);
            return monoNode.Node;
        }

        /// <summary>
        /// Adds a node as the node previous to the specified reference node. In other words, this
        /// method adds a new node as the previous sibling of referenceNode.
        /// </summary>
        /// <param name="nodeTitle">The title of the node to create.</param>
        /// <param name="referenceNode">The node to add the nodeTitle-titled node as the previous
        /// sibling of.</param>
        /// <returns>The node instance wrapped by the INode instance that's returned.</returns>
        public INode AddNodePrevious(string nodeTitle, INode referenceNode)
        {
            MonographNode mono = new MonographNode(nodeTitle);
            mono.Node = referenceNode.InsertPrevious(mono);
            return mono.Node;
        }

        /// <summary>
        /// Adds a node as the node next to the specified reference node. In other words, this
        /// method adds a new node as the next sibling of referenceNode.
        /// </summary>
        /// <param name="nodeTitle">The title of the node to create.</param>
        /// <param name="referenceNode">The node to add the nodeTitle-titled node as the next
        /// sibling of.</param>
        /// <returns>The node instance wrapped by the INode instance that's returned.</returns>
        public INode AddNodeNext(string nodeTitle, INode referenceNode)
        {
            MonographNode mono = new MonographNode(nodeTitle);
            mono.Node = referenceNode.InsertNext(mono);
            return mono.Node;
        }

        /// <summary>
        /// Adds a node with specified title as a child of RootNode.
        /// </summary>
        /// <param name="nodeTitle">The title of the node to create.</param>
        public void AddNode(string nodeTitle)
        {
            AddNodeChild(nodeTitle, RootNode);
        }

        /// <summary>
        /// This is used when starting with a previously uncreated monograph
        /// structure; the document is created in a separate thread.
        /// </summary>
        /// <param name="callback">The asynch callback.</param>
        /// <param name="destinationDirectory">is the destination directory</param>
        /// <returns>AsyncResult</returns>
        public IAsyncResult BeginCreateNewDocument(AsyncCallback callback,
            string destinationDirectory)
        {
            RequestState RS = new RequestState();
            object[] arr = new object[0];
            RS.Obj = arr;
            // The directory is set before queueing because the worker reads
            // CompoundObjectDirectory. An empty array means no metadata file is given.
            CompoundObjectDirectory = destinationDirectory;

            AsyncResultNoResult asncResult =
                new AsyncResultNoResult(callback, RS);
            ThreadPool.QueueUserWorkItem(
                new WaitCallback(CreateDocumentProc),
                asncResult);

            return asncResult;
        }

        /// <summary>
        /// See BeginCreateNewDocument(AsyncCallback callback, 
        /// string destinationDirectory) for details.
        /// </summary>
        /// <param name="callback">The asynch callback.</param>
        /// <param name="destinationDirectory">The destination directory.</param>
        /// <param name="metaFile">The metadata file from which to build the 
        /// monograph's metadata.</param>
        /// <returns>IAsyncResult</returns>
        public IAsyncResult BeginCreateNewDocument(AsyncCallback callback,
            string destinationDirectory, string metaFile)
        {
            // This check runs on the caller's thread; the worker checks again in case the file
            // goes away before it runs.
            if (!File.Exists(metaFile))
            {
                throw new FileNotFoundException();
            }

            RequestState RS = new RequestState();
            object[] arr = { metaFile };
            RS.Obj = arr;
            CompoundObjectDirectory = destinationDirectory;

            AsyncResultNoResult asncResult =
                new AsyncResultNoResult(callback, RS);
            ThreadPool.QueueUserWorkItem(
                new WaitCallback(CreateDocumentProc),
                asncResult);

            return asncResult;
        }

        /// <summary>
        /// Dynamically create a cdmMonograph on the fly with a folder that contains
        /// all of it's objects as its content.
        /// </summary>
        /// <param name="callback">The asynchronous callback delegate that will be called when this
        /// routine is complete.</param>
        /// <param name="Pages">An array of pages, used to look up the titles of pages that
        /// item maps refer to.</param>
        /// <param name="itemMaps">A collection containing definitions for multiple-file-page objects
        /// that should be used when trying to recreate this monograph. Page objects that are
        /// multiple files are recreated by using a <see cref="SOLRINOR.cdmCompoundObject.ItemMap"/>
        /// instead of an individual one-file-per-page object.</param>
        /// <param name="destinationDirectory">The directory in which to store this monograph item.</param>
        /// <param name="metaFile">The metadata file of the monograph.</param>
        /// <param name="cpdFile">The CPD file describing the monograph's structure.</param>
        /// <returns>An instance of an IAsyncResult. Use this to keep track of the
        /// status of the asynchronous method execution.</returns>
        public IAsyncResult BeginCreateNewDocument(
            AsyncCallback callback, Page[] Pages, cdmCompoundObject.ItemMap[] itemMaps,
            string destinationDirectory, 
            string metaFile, string cpdFile)
        {
            if (Pages == null)
            {
                throw new ArgumentNullException("Pages");
            }

            if (!File.Exists(metaFile))
            {
                throw new FileNotFoundException(
                    string.Format(Resources.ErrorMessages.FileNotFound, metaFile));
            }

            if (!File.Exists(cpdFile))
            {
                throw new FileNotFoundException(
                    string.Format(Resources.ErrorMessages.FileNotFound, cpdFile));
            }

            CompoundObjectDirectory = destinationDirectory;

            RequestState RS = new RequestState();
            // Three items select the branch that reads item maps and pages; the CPD path travels
            // separately in Obj2.
            object[] arr = { metaFile, itemMaps, Pages };
            RS.Obj = arr;
            RS.Obj2 = cpdFile;

            AsyncResultNoResult asncResult =
                new AsyncResultNoResult(callback, RS);
            ThreadPool.QueueUserWorkItem(
                new WaitCallback(CreateDocumentProc),
                asncResult);

            return asncResult;
        }

        /// <summary>
        /// Waits for thread to finish and manages the AsyncResult return code.
        /// </summary>
        /// <param name="async">IAsyncResult</param>
        public void EndCreateDocument(IAsyncResult async)
        {
            AsyncResultNoResult asncResult =
                (AsyncResultNoResult)async;
            asncResult.EndInvoke();
        }

        /// <summary>
        /// CreateDocumentProc.
        /// </summary>
        /// <param name="record">The unknown object type necessitated by the asynchronous framework.</param>
        public void CreateDocumentProc(object record)
        {
            AsyncResultNoResult AR = (AsyncResultNoResult)record;
            RequestState RS = (RequestState)AR.AsyncState;
            object[] arr = (object[])RS.Obj;

            string metaFilePath = null;
            cdmCompoundObject.ItemMap[] itemMaps = null;
            cdmCompoundObject.Page[] pages = null;

            try
            {
                string CPDfullPath;

                // CreateNewDocument(callback, NotInSearchResult)
                if (arr.Length == 1)
                {
                    metaFilePath = (string)arr[0];

                    if (!File.Exists(metaFilePath))
                    {
                        // There needs to be an existing metadata file specified.
                        throw (new FileNotFoundException(
                            string.Format(Resources.ErrorMessages.FileNotFound, metaFilePath), 
                            metaFilePath));
                    }
                }
                else if (arr.Length == 2)
                {
                    metaFilePath = (string)arr[0];
                    if (!File.Exists(metaFilePath))
                    {
                        // There needs to be an existing metadata file specified.
                        throw (new FileNotFoundException(
                            string.Format(Resources.ErrorMessages.FileNotFound, metaFilePath),
                            metaFilePath));
                    }
                    itemMaps = (cdmCompoundObject.ItemMap[])arr[1];
                }
                // CreateNewDocument(callback, InSearchResult);
                else if (arr.Length == 3)
                {
                    metaFilePath = (string)arr[0];

                    if (!File.Exists(metaFilePath))
                    {
                        // There needs to be an existing metadata file specified.
                        throw (new FileNotFoundException(
                            string.Format(Resources.ErrorMessages.FileNotFound, metaFilePath),
                            metaFilePath));
                    }

                    // Setup references for correct ToString() on delimited text
                    itemMaps = (cdmCompoundObject.ItemMap[])arr[1];
                    pages = (cdmCompoundObject.Page[])arr[2];
                }

                // CreateDocumentFromExistingCDM_CPD_XMLFile 
                if (RS.Obj2 == null)
                {
                    string CPDFileName = string.Format("{0}", "index.cpd");

                    // Write object title, file specification, CISOPTR as XML, prior to adding children.
                    CPDfullPath = System.IO.Path.Combine(CompoundObjectDirectory, CPDFileName);

                    ObjectFileName = CPDfullPath;
                    SaveDocument();
                }
                    // CreateNewDocument with a CPD
                else
                {
                    CPDfullPath = (string)RS.Obj2;
                    ObjectFileName = CPDfullPath;

                    // Set titles to not-necessarily-filename based titles for favorite user granted custom titles
                    if (itemMaps != null)
                    {
                        for (int j = 0; j < itemMaps.Length; j++)
                        {
                            // Only maps whose title equals the delimited-text marker are renamed.
                            // They take the title of the page whose ObjectFileName equals the
                            // map's Derived path.
                            if (itemMaps.Length > j && itemMaps[j] != null && Resources.ApplicationStrings.TitlePagesFromDelimitedMCOW == itemMaps[j].Title)
                            {
                                string sDerivedPath = itemMaps[j].Derived;

                                // Array.Find throws when pages is null. The two-argument form of
                                // the begin call doesn't supply pages, so a marked title with a
                                // CPD file needs the overload that passes them.
                                Page p = Array.Find(pages, delegate(Page m)
                                {
                                    if (sDerivedPath == m.Item.ObjectFileName)
                                    {
                                        return true;
                                    }
                                    return false;
                                });

                                // A marker title with no matching page can't be resolved, so
                                // creation fails with the delimited-text error.
                                if (p == null)
                                {
                                    throw new DelimitedTextException(1);
                                }

                                itemMaps[j].Title = p.Item.Title;
                            }
                        }
                    }

                    CreateDocumentFrom_CPD_XML(CPDfullPath, itemMaps);
                }

                // Create the thumbnail from the first page, so clients do not need to.
                string desiredthumbnailfile =
                    Path.Combine(CompoundObjectDirectory, 
                    "icon" + Path.GetFileNameWithoutExtension(CPDfullPath) + ".jpg");
                Page p2 = null;
                // The thumbnail comes from the first Page found among all descendants. If there
                // are no pages, p2 stays null and the copy throws; the error is caught below and
                // reported through the async result.
                foreach (INode n in RootNode.AllChildren)
                {
                    if (n.Data is Page)
                    {
                        p2 = (Page)n.Data;
                        break;
                    }
                }

                // File.Copy without overwrite throws if the icon file already exists, so creating
                // twice into one directory fails here.
                File.Copy(p2.Item.IconFileName, desiredthumbnailfile);
                IconFileName = desiredthumbnailfile;

                // Set ThumbnailImage to first image in this monograph/group of images
                CurrentItem = p2;

                // Write Metadata to CPD
                if (metaFilePath != null)
                {
                    // Read in the metadata file into the Metadata property
                    MetadataFileName = metaFilePath;
                    IAsyncResult result = BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null);
                    EndGetMetadata(result);

                    ApplyTemplateCreator(CPDfullPath);
                }
                else
                {
                    ApplyTemplateCreator(Title, CPDfullPath);
                }

                // Write to <root directory>/document_name.desc
                MetadataFileName = Path.Combine(CompoundObjectDirectory,
                    Path.GetFileNameWithoutExtension(CPDfullPath) +
                    ".desc");
                SaveMetadata();

                CompoundObjectLoaded = true;
                // The result is completed on both paths, and the exception is handed to it, so
                // EndCreateDocument can rethrow it on the caller's thread.
                AR.SetAsCompleted(null, false);
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError, string.Format(
                    "cdmDocument::CreateDocumentProc - {0}",
                    e.Message));
                AR.SetAsCompleted(e, false);
            }
        }

        /// <summary>
        /// Reads all relevant data, with the item map provided for multiple-page objects.
        /// See CreateNewDocument() for example.
        /// </summary>
        protected override void ReadDocument(string xmlData, cdmCompoundObject.ItemMap[] itemMaps)
        {
            Page cmpdPage;
            // Will only contain MonographNode instances.
            INode iNode = null;
            string sTitle;

            if (string.IsNullOrEmpty(xmlData))
            {
                throw new ArgumentNullException("xmldata");
            }

            // strange XmlTextReader requirement:
            // must removeWhitespace so the document won't start
            // with whitespace. Shouldn't have whitespace given format
            // so it should work out okay.
            StringReader stream = new StringReader(xmlData.Trim());

            items = new List<Page>();

            articles = new ArrayList();

            // Reset document if read previously
            this.p_MonographTree.Clear();

            //Read CPD
            XmlReaderSettings XMLsettings = new XmlReaderSettings();
            XMLsettings.ConformanceLevel = ConformanceLevel.Auto;
            XMLsettings.IgnoreWhitespace = true;
            XMLsettings.IgnoreComments = true;
            XmlReader xmlReader = System.Xml.XmlReader.Create(stream, XMLsettings);

            xmlReader.MoveToContent();
            // The reader must sit on the root cpd element, then the type element, before the node
            // loop starts; the type text is read and discarded, so any document type is accepted
            // here.
            xmlReader.ReadStartElement("cpd");
            xmlReader.ReadStartElement("type"); // Type
            xmlReader.ReadString(); //
            xmlReader.ReadEndElement(); // Type

            do
            {
                // The first start node becomes the existing root, so its title is not stored on
                // the root; every later start node is added as a child of the current node. For
                // node, node, page, end, end the page lands under the second node, and the walk
                // climbs back to the root.
                if ("node" == xmlReader.Name && xmlReader.IsStartElement())
                {
                    sTitle = readNode(xmlReader);

                    // This is a root node
                    if (iNode == null)
                    {
                        iNode = RootNode;
                    }
                        // Otherwise it's a child node
                    else
                    {
                        iNode = AddNodeChild(sTitle, iNode);
                    }
                }
                    // End element
                else if ("node" == xmlReader.Name)
                {
                    // Climbing to the parent keeps iNode in step with the nesting depth. When the
                    // root's end element is read, iNode becomes null and the loop stops.
                    iNode = iNode.Parent;
                    xmlReader.ReadEndElement();
                }
                    // Create a page and add it to the writer node
                else if ("page" == xmlReader.Name)
                {
                    // A page before any start node would reach AddPageChild with a null node and
                    // throw ArgumentNullException.
                    cmpdPage = readPage(xmlReader, itemMaps);
                    AddPageChild(cmpdPage, iNode);
                    // CurrentItem keeps the first page read; later pages never replace it.
                    if (CurrentItem == null)
                    {
                        CurrentItem = cmpdPage;
                    }
                }
                else if ("cpd" == xmlReader.Name)
                {
                    // The cpd element ends the read at once, even if open nodes remain.
                    return;
                }
            } while (iNode != null);
        }

        private Page readPage(XmlReader reader, cdmCompoundObject.ItemMap[] itemMaps)
        {
            Page page;
            string sPageTitle;
            string sPageFile;
            cdmCompoundObject.ItemMap itemMap;

            reader.ReadStartElement("page");
            
            reader.ReadStartElement("pagetitle");
            sPageTitle = CONTENTdmWebAccess.UnescapeXml(reader.ReadString());
            reader.ReadEndElement();

            // There's an optional argument pagefile, which when defined indicates that we've got a non-exported/local item.
            if (!reader.IsEmptyElement)
            {
                reader.ReadStartElement("pagefile");
                sPageFile = reader.ReadString();
                reader.ReadEndElement();
            }
            else
            {
                reader.Read();
                sPageFile = "";
            }

            reader.ReadStartElement("pageptr");
            string sPageptr = reader.ReadString();
            reader.ReadEndElement();
            reader.ReadEndElement();
            
            page = new Page();
            page.Title = sPageTitle;

            // A pageptr of "+" marks a page kept as a local file, matching what
            // writeMonographPages writes when CisoPtr is empty. Any other value is passed through
            // as the pointer.
            if (sPageptr == "+")
            {
                // Make the pagefile more complete for use in accessing non-exported 
                // or local Item objects.
                if (String.IsNullOrEmpty(sPageFile))
                {
                    // A local page can't be built without a file name, so an empty pagefile is
                    // rejected here.
                    throw new ArgumentNullException(Resources.ErrorMessages.FileNotSpecified);
                }

                // The stored name is relative; combining it with the directory makes later lookups
                // absolute. Combine returns the second path when it is already rooted, so the
                // Combine calls below with the same value do not double the directory.
                sPageFile = Path.Combine(this.CompoundObjectDirectory, sPageFile);

                // See if a given item map has already handled the specified page file and place its derived file and title in
                // this page.
                itemMap = null;
                if (itemMaps != null)
                {
                    // Item maps are matched on the file name without extension, so "p1.tif" and a
                    // tab file "p1.txt" pair up. The first match in the array wins.
                    itemMap = Array.Find(itemMaps, delegate(cdmCompoundObject.ItemMap m)
                    {
                        if (Path.GetFileNameWithoutExtension(m.TabDelimitedMetadataFile) ==
                            Path.GetFileNameWithoutExtension(sPageFile))
                        {
                            return true;
                        }
                        return false;
                    });
                }

                // It wasn't an object handled by an item map - read it normally (single page object)
                if (itemMap == null)
                {
                    CONTENTdm.Interfaces.cdmTypeClass.ItemType myItemType = cdmItem.GetItemType(sPageFile);
                    switch (myItemType)
                    {
                        case CONTENTdm.Interfaces.cdmTypeClass.ItemType.IMG:
                            page.Item = new cdmImage(Collection, Path.Combine(this.CompoundObjectDirectory, sPageFile));
                            break;
                        case CONTENTdm.Interfaces.cdmTypeClass.ItemType.PDF:
                            page.Item = new cdmPDFItem(Collection, Path.Combine(this.CompoundObjectDirectory, sPageFile));
                            break;
                        default:
                            page.Item = new cdmItem(Collection, Path.Combine(this.CompoundObjectDirectory, sPageFile));
                            break;
                    }

                    // The side files share the page's base name in the compound object directory.
                    // For "p1.tif" they are p1.desc, iconp1.jpg, p1.words.txt, p1.words2.txt and
                    // p1.layout.
                    page.Item.MetadataFileName =
                        Path.Combine(CompoundObjectDirectory,
                            Path.GetFileNameWithoutExtension(sPageFile) + ".desc");
                    page.Item.IconFileName =
                        Path.Combine(CompoundObjectDirectory,
                            "icon" + Path.GetFileNameWithoutExtension(sPageFile) + ".jpg");

                    // The words and layout files are optional and are set only when they exist on
                    // disk.
                    if (((object)page.Item) is cdmImage)
                    {
                        cdmImage tmp = (cdmImage)((object)page.Item);

                        string filePath = Path.Combine(CompoundObjectDirectory, 
                            Path.GetFileNameWithoutExtension(sPageFile) + @".words.txt");
                        if (File.Exists(filePath))
                        {
                            tmp.WordsFile = filePath;
                        }

                        filePath = Path.Combine(this.CompoundObjectDirectory,
                            Path.GetFileNameWithoutExtension(sPageFile) + @".words2.txt");
                        if (File.Exists(filePath))
                        {
                            tmp.Words2File = filePath;
                        }

                        filePath = Path.Combine(this.CompoundObjectDirectory,
                            Path.GetFileNameWithoutExtension(sPageFile) + @".layout");
                        if (File.Exists(filePath))
                        {
                            tmp.LayoutFile = filePath;
                        }
                    }
                }
                    // This was a multiple-derived-page object.
                else
                {
                    // A mapped page takes its type, file, title and side-file names from the map's
                    // Derived file, not from pagefile.
                    CONTENTdm.Interfaces.cdmTypeClass.ItemType myItemType = cdmItem.GetItemType(itemMap.Derived);
                    switch (myItemType)
                    {
                        case CONTENTdm.Interfaces.cdmTypeClass.ItemType.IMG:
                            page.Item = new cdmImage(Collection, Path.Combine(this.CompoundObjectDirectory, itemMap.Derived));
                            break;
                        case CONTENTdm.Interfaces.cdmTypeClass.ItemType.PDF:
                            page.Item = new cdmPDFItem(Collection, Path.Combine(this.CompoundObjectDirectory, itemMap.Derived));
                            break;
                        default:
                            page.Item = new cdmItem(Collection, Path.Combine(this.CompoundObjectDirectory, itemMap.Derived));
                            break;
                    }
                    // Override metadata file
                    page.Title = itemMap.Title;
                    page.Item.MetadataFileName =
                        Path.Combine(CompoundObjectDirectory,
                            Path.GetFileNameWithoutExtension(itemMap.Derived) + ".desc");
                    page.Item.IconFileName =
                        Path.Combine(CompoundObjectDirectory,
                            "icon" + Path.GetFileNameWithoutExtension(itemMap.Derived) + ".jpg");

                    if (((object)page.Item) is cdmImage)
                    {
                        cdmImage tmp = (cdmImage)((object)page.Item);
                        string filePath = Path.Combine(CompoundObjectDirectory,
                            Path.GetFileNameWithoutExtension(itemMap.Derived) + @".words.txt");
                        if (File.Exists(filePath))
                        {
                            tmp.WordsFile = filePath;
                        }

                        filePath = Path.Combine(this.CompoundObjectDirectory,
                            Path.GetFileNameWithoutExtension(itemMap.Derived) + @".words2.txt");
                        if (File.Exists(filePath))
                        {
                            tmp.Words2File = filePath;
                        }

                        filePath = Path.Combine(this.CompoundObjectDirectory,
                            Path.GetFileNameWithoutExtension(itemMap.Derived) + @".layout");
                        if (File.Exists(filePath))
                        {
                            tmp.LayoutFile = filePath;
                        }
                    }
                }
            }
            // Original workflow used by Monograph Creator
            else
            {
                CONTENTdm.Interfaces.cdmTypeClass.ItemType myItemType = cdmItem.GetItemType(sPageFile);
                switch (myItemType)
                {
                    case CONTENTdm.Interfaces.cdmTypeClass.ItemType.IMG:
                        page.Item = new cdmImage(Collection, sPageFile, sPageptr, this);
                        break;
                    case CONTENTdm.Interfaces.cdmTypeClass.ItemType.PDF:
                        page.Item = new cdmPDFItem(Collection, sPageFile, sPageptr, this);
                        break;
                    default:
                        page.Item = new cdmItem(Collection, sPageFile, sPageptr, this);
                        break;
                }
            }

            // Every page read is tied to this monograph, whichever branch built it.
            page.Item.CmpdParent = this;

            return page;
        }

        private string readNode(XmlReader reader)
        {
            string sTitle = "";
            reader.ReadStartElement("node");

            if (!reader.IsEmptyElement)
            {
                reader.ReadStartElement("nodetitle");
                sTitle = reader.ReadString();
                reader.ReadEndElement();
            }
            else
            {
                reader.Read();
            }

            return sTitle;
        }

        /// <summary>
        /// Save the document!
        /// </summary>
        public override void SaveDocument()
        {
            // Throws exceptions
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            settings.Indent = true;
            settings.NewLineOnAttributes = true;
            settings.ConformanceLevel = ConformanceLevel.Document;

            FileStream fs;
            try
            {
                // With no file name set, the CPD is named after CisoPtr in the compound object
                // directory.
                if (string.IsNullOrEmpty(ObjectFileName))
                {
                    ObjectFileName = Path.Combine(this.CompoundObjectDirectory, string.Format("{0}.cpd", CisoPtr));
                }

                // FileMode.Create truncates an existing file, so each save rewrites the whole
                // document.
                fs = new FileStream(ObjectFileName, FileMode.Create, FileAccess.Write, FileShare.None, 1024, FileOptions.Asynchronous);
            }
            catch (FileNotFoundException e)
            {
                Trace.WriteLineIf(cdmItem.tsItemTrace.TraceError, e.Message);
                throw;
            }

            try
            {
                XmlWriter w = XmlWriter.Create(fs, settings);
                try
                {
                    w.WriteStartDocument();
                    w.WriteStartElement("cpd");
                    w.WriteElementString("type", DocumentType);
                    // The root node carries the monograph title; ReadDocument skips this title and
                    // reuses the existing root.
                    w.WriteStartElement("node");
                    w.WriteElementString("nodetitle", Title);

                    writeMonographPages(w, RootNode);

                    w.WriteEndElement();
                    w.WriteEndElement();
                    w.WriteEndDocument();
                }
                finally
                {
                    w.Close();
                }
            }
            finally
            {
                fs.Close();
            }
        }

        private void writeMonographPages(XmlWriter writer, INode node)
        {
            Page p;
            MonographNode mono;

            // Only direct children are written here; section nodes recurse, so the XML nesting
            // follows the tree.
            foreach (INode n in node.DirectChildren)
            {
                // Page
                if (n.Data is Page)
                {
                    p = (Page)n.Data;
                    writer.WriteStartElement("page");
                    writer.WriteElementString("pagetitle", p.Title);
                    // Only the file name is written, so reading back needs CompoundObjectDirectory
                    // to locate it.
                    writer.WriteElementString("pagefile", Path.GetFileName(p.Item.ObjectFileName));
                    if (string.IsNullOrEmpty(p.Item.CisoPtr))
                    {
                        writer.WriteElementString("pageptr", "+");
                    }
                    else
                    {
                        writer.WriteElementString("pageptr", p.Item.CisoPtr);
                    }
                    writer.WriteEndElement();
                }
                    // Node
                else
                {
                    // Any data that isn't a Page is taken to be a MonographNode; other data throws
                    // InvalidCastException.
                    mono = (MonographNode)n.Data;
                    writer.WriteStartElement("node");
                    writer.WriteElementString("nodetitle", mono.Title);

                    writeMonographPages(writer, n);
                    writer.WriteEndElement();
                }
            }
        }

        #endregion

        #region Monograph Node class

        /// <summary>
        /// MonographNode defines a node and serves as a node object in the Tree of the monograph
        /// </summary>
        public class MonographNode
        {
            /// <summary>
            /// Gets and sets the monograph node's title.
            /// </summary>
            public string Title;
            
            /// <summary>
            /// The MonographNode's INode node.
            /// </summary>
            public INode Node;

            /// <summary>
            /// Constructs a new MonographNode instance to represent a "directory" monograph node.
            /// </summary>
            /// <param name="t">The monograph node title.</param>
            public MonographNode(string t)
            {
                Title = t;
                Node = null;
            }
        }

        #endregion
    }
}
