using System;
using System.Collections;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Where a node was inserted relative to its reference node.
    /// </summary>
    public enum NodeTreeInsertOperation
    {
        Previous,
        Next,
        Child
    }

    /// <summary>
    /// A node of an ordered tree, carrying one data object.
    /// </summary>
    public interface INode
    {
        /// <summary>
        /// The data this node carries (null for the root).
        /// </summary>
        object Data { get; }

        /// <summary>
        /// The parent node; null for the root.
        /// </summary>
        INode Parent { get; }

        /// <summary>
        /// The first child, or null.
        /// </summary>
        INode Child { get; }

        bool HasChild { get; }

        /// <summary>
        /// The direct children, in order.
        /// </summary>
        IEnumerable DirectChildren { get; }

        /// <summary>
        /// The direct children, in order (same as DirectChildren).
        /// </summary>
        IEnumerable Nodes { get; }

        /// <summary>
        /// All descendants, depth-first, each node before its children.
        /// </summary>
        IEnumerable AllChildren { get; }

        /// <summary>
        /// Appends a node carrying data as the last child of this node.
        /// </summary>
        INode AddChild(object data);

        /// <summary>
        /// Inserts a node carrying data as the first child of this node.
        /// </summary>
        INode InsertChild(object data);

        /// <summary>
        /// Inserts a node carrying data as the sibling just before this node.
        /// </summary>
        INode InsertPrevious(object data);

        /// <summary>
        /// Inserts a node carrying data as the sibling just after this node.
        /// </summary>
        INode InsertNext(object data);
    }

    /// <summary>
    /// An ordered tree under a root node that carries no data. Enumerating the tree yields every
    /// node except the root, depth-first, each node before its children.
    /// </summary>
    public interface ITree : IEnumerable
    {
        INode Root { get; }

        /// <summary>
        /// Appends a node carrying data as the last child of the root.
        /// </summary>
        INode AddChild(object data);

        /// <summary>
        /// Inserts a node carrying data as the first child of the root.
        /// </summary>
        INode InsertChild(object data);

        /// <summary>
        /// Removes every node below the root.
        /// </summary>
        void Clear();

        /// <summary>
        /// Removes the node carrying data, with its children; does nothing when no node carries it.
        /// </summary>
        void Remove(object data);
    }

    /// <summary>
    /// Creates trees.
    /// </summary>
    public static class NodeTree
    {
        /// <summary>
        /// A new empty tree holding any kind of data.
        /// </summary>
        public static ITree NewTree()
        {
            return new Tree(null);
        }

        /// <summary>
        /// A new empty tree whose nodes may only carry data of dataType (or derived types).
        /// </summary>
        public static ITree NewTree(Type dataType)
        {
            if (dataType == null)
            {
                throw new ArgumentNullException("dataType");
            }
            return new Tree(dataType);
        }

        [Serializable]
        private class Tree : ITree
        {
            private readonly Type p_dataType;
            private readonly Node p_root;

            public Tree(Type dataType)
            {
                p_dataType = dataType;
                p_root = new Node(this, null);
            }

            public INode Root
            {
                get { return p_root; }
            }

            public INode AddChild(object data)
            {
                return p_root.AddChild(data);
            }

            public INode InsertChild(object data)
            {
                return p_root.InsertChild(data);
            }

            public void Clear()
            {
                Node child = p_root.FirstChild;
                while (child != null)
                {
                    Node next = child.NextSibling;
                    child.Unlink();
                    child = next;
                }
            }

            public void Remove(object data)
            {
                foreach (Node node in p_root.AllChildren)
                {
                    if (object.Equals(node.Data, data))
                    {
                        node.Unlink();
                        return;
                    }
                }
            }

            public IEnumerator GetEnumerator()
            {
                return p_root.AllChildren.GetEnumerator();
            }

            /// <summary>
            /// Makes a node for data, checking the tree's data type.
            /// </summary>
            public Node CreateNode(object data)
            {
                if (p_dataType != null && data != null && !p_dataType.IsInstanceOfType(data))
                {
                    throw new ArgumentException(string.Format("This tree holds only {0} data, not {1}.",
                        p_dataType.FullName, data.GetType().FullName), "data");
                }
                return new Node(this, data);
            }
        }

        [Serializable]
        private class Node : INode
        {
            private readonly Tree p_tree;
            private readonly object p_data;
            private Node p_parent;
            private Node p_firstChild;
            private Node p_lastChild;
            private Node p_previous;
            private Node p_next;

            public Node(Tree tree, object data)
            {
                p_tree = tree;
                p_data = data;
            }

            public object Data
            {
                get { return p_data; }
            }

            public INode Parent
            {
                get { return p_parent; }
            }

            public INode Child
            {
                get { return p_firstChild; }
            }

            public Node FirstChild
            {
                get { return p_firstChild; }
            }

            public Node NextSibling
            {
                get { return p_next; }
            }

            public bool HasChild
            {
                get { return p_firstChild != null; }
            }

            public IEnumerable DirectChildren
            {
                get { return GetDirectChildren(); }
            }

            public IEnumerable Nodes
            {
                get { return GetDirectChildren(); }
            }

            public IEnumerable AllChildren
            {
                get { return GetAllChildren(); }
            }

            private IEnumerable<Node> GetDirectChildren()
            {
                Node child = p_firstChild;
                while (child != null)
                {
                    // read the link first, so the caller may unlink the node it was given
                    Node next = child.p_next;
                    yield return child;
                    child = next;
                }
            }

            private IEnumerable<Node> GetAllChildren()
            {
                // copy first, so the caller may change the tree while enumerating
                List<Node> all = new List<Node>();
                CollectDescendants(all);
                return all;
            }

            private void CollectDescendants(List<Node> all)
            {
                for (Node child = p_firstChild; child != null; child = child.p_next)
                {
                    all.Add(child);
                    child.CollectDescendants(all);
                }
            }

            public INode AddChild(object data)
            {
                Node node = p_tree.CreateNode(data);
                node.p_parent = this;
                node.p_previous = p_lastChild;
                if (p_lastChild != null)
                {
                    p_lastChild.p_next = node;
                }
                else
                {
                    p_firstChild = node;
                }
                p_lastChild = node;
                return node;
            }

            public INode InsertChild(object data)
            {
                Node node = p_tree.CreateNode(data);
                node.p_parent = this;
                node.p_next = p_firstChild;
                if (p_firstChild != null)
                {
                    p_firstChild.p_previous = node;
                }
                else
                {
                    p_lastChild = node;
                }
                p_firstChild = node;
                return node;
            }

            public INode InsertPrevious(object data)
            {
                if (p_parent == null)
                {
                    throw new InvalidOperationException("The root node can have no siblings.");
                }
                Node node = p_tree.CreateNode(data);
                node.p_parent = p_parent;
                node.p_next = this;
                node.p_previous = p_previous;
                if (p_previous != null)
                {
                    p_previous.p_next = node;
                }
                else
                {
                    p_parent.p_firstChild = node;
                }
                p_previous = node;
                return node;
            }

            public INode InsertNext(object data)
            {
                if (p_parent == null)
                {
                    throw new InvalidOperationException("The root node can have no siblings.");
                }
                Node node = p_tree.CreateNode(data);
                node.p_parent = p_parent;
                node.p_previous = this;
                node.p_next = p_next;
                if (p_next != null)
                {
                    p_next.p_previous = node;
                }
                else
                {
                    p_parent.p_lastChild = node;
                }
                p_next = node;
                return node;
            }

            /// <summary>
            /// Takes this node, with its children, out of the tree.
            /// </summary>
            public void Unlink()
            {
                if (p_parent == null)
                {
                    return;
                }
                if (p_previous != null)
                {
                    p_previous.p_next = p_next;
                }
                else
                {
                    p_parent.p_firstChild = p_next;
                }
                if (p_next != null)
                {
                    p_next.p_previous = p_previous;
                }
                else
                {
                    p_parent.p_lastChild = p_previous;
                }
                p_parent = null;
                p_previous = null;
                p_next = null;
            }
        }
    }
}
