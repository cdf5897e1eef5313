/*
 * Builds a split panel with a tree on the left and, on the right, the options panel of the
 * selected node. The tree holds one node per object and options panel pair, and a dictionary maps
 * each node to its pair. Selecting a node swaps the right-hand panel, and a pair's ChangeName
 * event renames its node. When editable, add and delete buttons sit beside the tree: add appends a
 * pair from the NewPairDelegate, and delete drops the selected node and its pair. ObjectPanelPairs
 * reads the pairs back in current tree order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DaqCentral.Utilities.TreeOptions
{
    class TreeOptions
    {
        private NewPairDelegate _newPair;

        // main sections
        private Panel uxMainPanel                                                   = new Panel();
        private SplitContainer uxSplit                                              = new SplitContainer();

        private TreeView _uxTree                                                    = new TreeView();

        /// <summary>
        /// Keyed by node reference, so renaming a node doesn't disturb the lookup.
        /// </summary>
        private Dictionary<TreeNode, ObjectPanelPair> _pairLookup = new Dictionary<TreeNode, ObjectPanelPair>();


        internal TreeOptions(List<ObjectPanelPair> pairs, int initialIndex, bool editable, NewPairDelegate newPair)
        {
            _newPair = newPair;

            uxSplit.Dock = DockStyle.Fill;

            _uxTree.Dock = DockStyle.Fill;
            _uxTree.HideSelection = false;

            uxMainPanel.Dock = DockStyle.Fill;
            uxMainPanel.AutoSize = true;
            uxMainPanel.MinimumSize = new System.Drawing.Size(500, 200); // Mono gives a docked split no size


            FlowLayoutPanel buttonFlow = AutoControls.CreateFlowLayoutPanel(FlowDirection.TopDown);

            MyIcon addIconHolder = new MyIcon("DaqCentral.icons.AddTableHS.png", 16, 16);
            MyIcon deleteIconHolder = new MyIcon("DaqCentral.icons.DeleteHS.png", 16, 16);

            // Both buttons are always created, but they are only shown and wired when editable is
            // true.
            Button uxAdd    = addIconHolder.CreateButton();
            Button uxDelete = deleteIconHolder.CreateButton();
            if (editable)
            {
                ToolTip toolTip = new ToolTip();
                toolTip.ShowAlways = true;
                toolTip.SetToolTip(uxAdd, "Add display");
                toolTip.SetToolTip(uxDelete, "Remove display");
                buttonFlow.Controls.AddRange(new Control[] { uxAdd, uxDelete});
            }

            // Hooked before the initial selection below, so selecting a node there already shows
            // its panel.
            _uxTree.AfterSelect += new TreeViewEventHandler(uxTree_AfterSelect);
            if (editable)
            {
                uxAdd.Click         += new EventHandler(uxAdd_Click);
                uxDelete.Click      += new EventHandler(uxDelete_Click);
            }

            foreach (ObjectPanelPair pair in pairs)
            {
                TreeNode node = new TreeNode(pair.Object.ToString());
                _uxTree.Nodes.Add(node);
                _pairLookup.Add(node, pair);
                // node is declared inside the loop, so each handler renames its own node.
                pair.ITreeOptionsPanel.ChangeName += delegate(string name)
                {
                    node.Text = name;
                };
            }


            TableLayoutPanel table;

            if (editable)
            {
                table = AutoControls.CreateTableLayoutPanel(2, 1, TableLayoutPanelGrowStyle.FixedSize);
                table.Dock = DockStyle.Fill;
                table.Controls.AddRange(new Control[] {buttonFlow, _uxTree});
                uxSplit.Panel1.Controls.Add(table);
                // Leaves the left pane 75 pixels wide when it also holds the button column.
                uxSplit.SplitterDistance = 75;
            }
            else
            {
                uxSplit.Panel1.Controls.Add(_uxTree);
            }

            uxMainPanel.Controls.Add(uxSplit);

            // A negative index selects the first node. An index past the end selects nothing,
            // leaving the right pane empty until a node is clicked.
            int newIndex = initialIndex >= 0 ? initialIndex : 0;
            if (newIndex < _uxTree.Nodes.Count)
            {
                _uxTree.SelectedNode = _uxTree.Nodes[newIndex];
            }
        }

        private void uxTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Clearing detaches the previous options panel without disposing it, so it can be
            // shown again.
            uxSplit.Panel2.Controls.Clear();
            if (_pairLookup.ContainsKey(e.Node))
            {
                uxSplit.Panel2.Controls.Add(_pairLookup[e.Node].ITreeOptionsPanel.Panel);
            }
        }

        private void uxAdd_Click(object sender, EventArgs e)
        {
            // The new node goes at the end of the tree and isn't selected.
            ObjectPanelPair pair = _newPair();
            TreeNode node = new TreeNode(pair.Object.ToString());
            _uxTree.Nodes.Add(node);
            _pairLookup.Add(node, pair);
            pair.ITreeOptionsPanel.ChangeName += delegate(string name)
            {
                node.Text = name;
            };
        }

        private void uxDelete_Click(object sender, EventArgs e)
        {
            TreeNode node = _uxTree.SelectedNode;
            if (node != null)
            {
                _uxTree.Nodes.Remove(node);
                if (_pairLookup.ContainsKey(node))
                {
                    _pairLookup.Remove(node);
                }
            }
        }

        internal List<ObjectPanelPair> ObjectPanelPairs
        {
            get
            {
                // Built fresh on each call in tree order, so additions, deletions and ordering all
                // come from the tree's current nodes.
                List<ObjectPanelPair> pairs = new List<ObjectPanelPair>();
                foreach (TreeNode node in _uxTree.Nodes)
                {
                    if (_pairLookup.ContainsKey(node))
                    {
                        pairs.Add(_pairLookup[node]);
                    }
                }
                return pairs;
            }
        }



        internal Panel Panel { get { return uxMainPanel; } }
    }

    /// <summary>
    /// Gives Pair's two items the names Object and ITreeOptionsPanel.
    /// </summary>
    class ObjectPanelPair : Pair<object, ITreeOptionsPanel>
    {
        internal ObjectPanelPair(object obj, ITreeOptionsPanel panel) : base(obj, panel) { }
        internal object Object { get { return Object1; } }
        internal ITreeOptionsPanel ITreeOptionsPanel { get { return Object2; } }
    }
    
}
