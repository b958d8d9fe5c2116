/*
 * Keeps a tree of unique values: a dictionary maps each value to its node for direct lookup, and
 * each node holds its parent, a set of children and its depth. Add builds a node under a given
 * parent, and the node's constructor links it into the parent's child set and sets its depth.
 * RemoveBranch detaches a subtree first, then removes and disposes every node in it. Dispose tears
 * down the whole tree from the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GallaVia.Lists
{
    public class MinTree<T> : IDisposable
    {
        #region Instance properties and fields

        protected TreeNode top;
        public TreeNode Top
        {
            get => top;
        }

        protected Dictionary<T, TreeNode> children = new Dictionary<T, TreeNode>();

        #endregion Instance properties and fields

        #region Constructor

        public MinTree(T topValue)
        {
            // The root has no parent, so its depth stays 0. It is still put in the dictionary, so
            // Contains(topValue) is true.
            children.Add(topValue, top = new TreeNode(topValue, null));
        }
        #endregion Constructor

        #region Public Methods

        public bool TryGetNode(T item, out TreeNode node)
        {
            return children.TryGetValue(item, out node);
        }
        public TreeNode GetNode(T item)
        {
            return children[item];
        }

        public bool Contains(T item)
        {
            return children.ContainsKey(item);
        }
        /// <summary>
        /// The duplicate check must come before the node is built. Building the node links it into
        /// the parent's child set, so a later failing dictionary Add would leave an orphan link.
        /// </summary>
        public TreeNode Add(T item, TreeNode parent)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            if (parent == null)
                throw new ArgumentNullException(nameof(parent));

            if (Contains(item))
                throw new ArgumentException("Duplicates are not allowed", nameof(item));

            TreeNode newNode = new TreeNode(item, parent);
            children.Add(item, newNode);
            return newNode;
        }
        public void RemoveBranch(TreeNode branchStartingNode)
        {
            if (branchStartingNode == null)
                throw new ArgumentNullException(nameof(branchStartingNode));

            if (!Contains(branchStartingNode.Value))
                throw new KeyNotFoundException(branchStartingNode.ToString());

            // Detaching first removes the branch from the old parent's child set and resets the
            // branch's depths relative to itself before the nodes are disposed.
            branchStartingNode.ChangeParent(null);

            RemoveBranchRecursion(branchStartingNode);
            // Removing the root's branch leaves Top returning null.
            if (branchStartingNode == top) top = null;
        }

        /// <summary>
        /// Post-order: descendants are removed from the dictionary and disposed before the current
        /// node clears its own child set.
        /// </summary>
        protected void RemoveBranchRecursion(TreeNode currentNode)
        {
            foreach (TreeNode child in currentNode.Children)
                RemoveBranchRecursion(child);

            children.Remove(currentNode.Value);
            currentNode.Dispose();
        }
        #endregion Public Methods

        public void Dispose() 
        {
            if (top != null) RemoveBranchRecursion(top);
            top = null;
            children.Clear();
            // After this the dictionary is null, so the tree cannot be used again.
            children = null;
        }


        public class TreeNode : IComparable<TreeNode>
        {


            #region Instance properties and fields

            public T Value { get; protected set; }
            public TreeNode Parent { get; protected set; }
            public IEnumerable<TreeNode> Children 
            {
                get => children.Where(node => node != null);
            }
            /// <summary>
            /// Root is 0, a child of the root is 1, and so on.
            /// </summary>
            public int DistanceFromRoot { get; protected set; }
            protected HashSet<TreeNode> children = new HashSet<TreeNode>();

            #endregion Instance properties and fields

            #region Constructor

            public TreeNode(T value, TreeNode parent)
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                Value = value;

                // With a parent at depth 2, the new node gets depth 3.
                if ((Parent = parent) != null)
                {
                    Parent.children.Add(this);
                    CalculateDistanceFromRoot();
                }
            }

            #endregion Constructor

            #region Public Methods

            /// <summary>
            /// The depths of this node and all its descendants are recomputed. For example, moving
            /// a depth-4 node under the root makes it 1 and its children 2.
            /// </summary>
            public void ChangeParent(TreeNode newParent)
            {
                if (Parent != null)
                    Parent.children.Remove(this);

                if ((Parent = newParent) != null)
                    Parent.children.Add(this);

                CalculateDistanceFromRoot();
            }
            #endregion Public Methods

            internal void Dispose()
            {
                Value = default;
                Parent = null;
                children.Clear();
                children = null;
            }

            protected void CalculateDistanceFromRoot()
            {
                DistanceFromRoot = Parent != null ? Parent.DistanceFromRoot + 1 : 0;

                foreach (TreeNode child in Children)
                    child.CalculateDistanceFromRoot();
            }

            /// <summary>
            /// Ordering is by depth only, so nodes at equal depth compare as 0 whatever their
            /// values.
            /// </summary>
            public int CompareTo(TreeNode other)
            {
                return DistanceFromRoot.CompareTo(other.DistanceFromRoot);
            }
        }
    }
}
