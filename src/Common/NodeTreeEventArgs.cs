namespace Common
{
    #region Event classes

    /// <summary>
    /// Add specific information about the data in the event.
    /// </summary>
    public class NodeTreeDataEventArgs : System.EventArgs
    {
        /// <summary>
        /// Set once in the constructor; there is no setter.
        /// </summary>
        private object _Data;
        public object Data
        {
            get { return _Data; }
        }

        public NodeTreeDataEventArgs(object data)
        {
            _Data = data;
        }
    }

    /// <summary>
    /// Add specific information about the node in the event.
    /// </summary>
    public class NodeTreeNodeEventArgs : System.EventArgs
    {
        /// <summary>
        /// Read-only after construction, so handlers see the node the event was raised for.
        /// </summary>
        private INode _Node;
        public INode Node
        {
            get { return _Node; }
        }

        public NodeTreeNodeEventArgs(INode node)
        {
            _Node = node;
        }
    }

    /// <summary>
    /// Add specific information about the insert (data inserted and location in to tree).
    /// </summary>
    public class NodeTreeInsertEventArgs : System.EventArgs
    {
        private NodeTreeInsertOperation _Operation;
        /// <summary>
        /// Typed as object, unlike NodeTreeNodeEventArgs.Node, so handlers must cast it.
        /// </summary>
        private object _Node;

        public NodeTreeInsertOperation Operation
        {
            get { return _Operation; }
        }

        public object Node
        {
            get { return _Node; }
        }

        public NodeTreeInsertEventArgs(NodeTreeInsertOperation operation,
                                       object node)
        {
            _Operation = operation;
            _Node = node;
        }
    }
    #endregion
}
