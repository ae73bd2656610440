/*
 * Shows a WhereTree of filter conditions in a Windows Forms tree view and edits the model and the
 * view side by side. SetWhereTree rebuilds the whole view from the model. After that, each edit
 * first changes the WhereTree through WhereTreeNode methods and then patches the matching
 * TreeNodes by hand instead of rebuilding, so the two must be changed in step. Each TreeNode's Tag
 * holds its model node. Sibling lists alternate conditions or groups with and/or connector nodes,
 * and the index arithmetic in the insert, delete and move methods relies on that pattern.
 */
using System;

using System.ComponentModel;
using System.Windows.Forms;

// framework
using Tree;

using LanneZo.Report;
using LanneZo.Where;

namespace LanneZo
{
	internal class CWhereTreeView : System.Windows.Forms.TreeView
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Model shown by the view; it is null until SetWhereTree is called, and DisplayTree needs
		/// it set.
		/// </summary>
		private WhereTree m_WhereTree = null;

		#region Constructors
		public CWhereTreeView ()
		{
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.Name = "TreeViewWhere";
			this.Size = new System.Drawing.Size(152, 152);
		}
		#endregion

		#region DisplayTree
		public void SetWhereTree ( WhereTree WhereTree )
		{
			m_WhereTree = WhereTree;
			DisplayTree ();
		}
		/// <summary>
		/// Clears and refills the view from the model's root children, expanding every level;
		/// BeginUpdate and EndUpdate hold off repainting while nodes are added.
		/// </summary>
		public void DisplayTree ()
		{
			BeginUpdate ();

			Nodes.Clear ();
			DisplayBranch ( m_WhereTree.root.child , Nodes );
			ExpandAll ();

			EndUpdate ();
		}
		/// <summary>
		/// Walks a sibling chain through next, adding one TreeNode per model node and recursing
		/// into child, so the view copies the model's shape exactly.
		/// </summary>
		private void DisplayBranch ( CTreeNode node , TreeNodeCollection treenodes )
		{
			while ( node != null )
			{
				TreeNode treenode = new TreeNode ( node.data.ToString ());
				// The model node is kept in Tag so later edits can reach it from the selected
				// TreeNode.
				treenode.Tag = node;

				treenodes.Add ( treenode );
				DisplayBranch ( node.child , treenode.Nodes );

				node = node.next;
			}
		}
		#endregion

		#region Edit
		/// <summary>
		/// Edits the selected node in place: a group (WhereClause) has nothing to edit, a connector
		/// flips between and and or, and a condition opens CDlgWhere for the given report;
		/// afterwards the label is refreshed from the data.
		/// </summary>
		public void OnEdit ( CReport report )
		{
			TreeNode tn = SelectedNode;

			if ( tn == null )
				return;

			WhereTreeNode wtn = tn.Tag as WhereTreeNode;
			if ( wtn == null )
			{
				System.Diagnostics.Debug.Assert ( false );
				return;
			}
			object o = wtn.data;

			if ( o is WhereClause )
				return;

			if ( o is WhereAndOr )
			{
				WhereAndOr where = o as WhereAndOr;

				switch ( where.Mode )
				{
					case WhereAndOr.EMode.@and:
						where.Mode = WhereAndOr.EMode.@or;
						break;

					case WhereAndOr.EMode.@or:
						where.Mode = WhereAndOr.EMode.@and;
						break;

					default:
						System.Diagnostics.Debug.Assert ( false );
						break;
				}

				tn.Text = where.ToString ();
			}
			else if ( o is WhereItem )
			{
				WhereItem where = o as WhereItem;

				CDlgWhere dlg = new CDlgWhere ( report , where );
				DialogResult result = dlg.ShowDialog ( this );
				// The dialog is disposed before the result is checked, so it is released on cancel
				// too; the label is refreshed only on OK.
				dlg.Dispose ();
				if ( result != DialogResult.OK )
					return;

				tn.Text = where.ToString ();
			}
			else
				System.Diagnostics.Debug.Assert ( false );
		}
		#endregion

		#region TreeViewNode/WhereTreeNode Methods
		#region Insert
		/// <summary>
		/// Returns the sibling list that holds the node: its parent's children, or the top-level
		/// list when it has no parent.
		/// </summary>
		private TreeNodeCollection GetTreeViewNodeCollection ( TreeNode treeViewNode )
		{
			if ( treeViewNode.Parent != null )
				return treeViewNode.Parent.Nodes;

			return treeViewNode.TreeView.Nodes;
		}
		/// <summary>
		/// Adds a condition after the given node in both model and view and returns the new view
		/// node. The model adds a connector and then the item; the view mirrors this at index+1 and
		/// index+2. Example: with siblings [A, and, B] and the middle connector selected, the view
		/// steps back to A (index 0), just as the model's InsertNext does, giving [A, new and/or,
		/// X, and, B].
		/// </summary>
		private TreeNode InsertNext ( TreeNode treeViewNode , WhereItem whereItem )
		{
			TreeNode newTreeViewNode = null;

			// get and duplicate the treeview node & the where tree node
			WhereTreeNode whereTreeNode = treeViewNode.Tag as WhereTreeNode; // get the where tree node
			if ( whereTreeNode == null )
			{
				System.Diagnostics.Debug.Assert ( false );
				return null;
			}
			object o = whereTreeNode.data;

			// insert the data in the where tree
			WhereTreeNode newWhereAndOrNode;
			WhereTreeNode newWhereItemNode;
			whereTreeNode.InsertNext ( whereItem , out newWhereAndOrNode , out newWhereItemNode );

			// insert the data in the tree view
			if ( o is WhereAndOr ) // back up if a WhereAndOr presently has the focus
				treeViewNode = treeViewNode.PrevNode;
			TreeNodeCollection collection = GetTreeViewNodeCollection ( treeViewNode );
			int index = treeViewNode.Index;

			TreeNode newTreeViewAndOrNode = new TreeNode ( newWhereAndOrNode.ToString () );
			newTreeViewAndOrNode.Tag = newWhereAndOrNode;
			index++;
			collection.Insert ( index , newTreeViewAndOrNode );

			newTreeViewNode = new TreeNode ( newWhereItemNode.ToString () );
			newTreeViewNode.Tag = newWhereItemNode;
			index++;
			collection.Insert ( index , newTreeViewNode ); // return the node with the focus, ( originally in the GUI, newNode receives the focus )

			return newTreeViewNode;
		}
		/// <summary>
		/// Creates a condition at top level. The model puts the item under the root and adds a
		/// connector after it only when the root already had children. The view places the item at
		/// 0 and puts the connector at 1 only when other nodes exist, which is also the only case
		/// where newWhereAndOrNode is non-null.
		/// </summary>
		private TreeNode InsertRootChild ( WhereItem whereItem )
		{
			// duplicate the tree view and where tree nodes
			TreeNode newTreeViewNode = null;

			CRootRealTreeNode rootTreeNode = m_WhereTree.root;
			WhereTreeNode newWhereAndOrNode = null;
			WhereTreeNode newWhereItemNode = null;

			// insert the new item in the tree
			WhereTreeNode.InsertRootChild ( rootTreeNode , whereItem , out newWhereAndOrNode , out newWhereItemNode );

			// insert the new items in the tree view
			TreeNodeCollection collection = Nodes;

			// create & insert TreeView node
			newTreeViewNode = new TreeNode ( whereItem.ToString () );
			newTreeViewNode.Tag = newWhereItemNode;
			collection.Insert ( 0 , newTreeViewNode );

			if ( collection.Count > 1 )
			{
				TreeNode newTreeViewAndOrNode = new TreeNode ( newWhereAndOrNode.ToString () );
				newTreeViewAndOrNode.Tag = newWhereAndOrNode;
				collection.Insert ( 1 , newTreeViewAndOrNode );
			}

			return newTreeViewNode;
		}
		/// <summary>
		/// Puts a condition first in the sibling list of the given node, with a new connector after
		/// it when others exist; it changes only the view, and its Tags hold the data objects
		/// themselves.
		/// </summary>
		private void InsertChild ( TreeNode treeViewNode , WhereItem whereItem )
		{
			TreeNodeCollection collection = GetTreeViewNodeCollection ( treeViewNode );
			TreeNode newTreeViewNode = new TreeNode ( whereItem.ToString () );
			newTreeViewNode.Tag = whereItem;
			collection.Insert ( 0 , newTreeViewNode );
			if ( collection.Count > 1 )
			{
				WhereAndOr whereAndOr = new WhereAndOr ();
				TreeNode newTreeViewAndOrNode = new TreeNode ( whereAndOr.ToString () );
				newTreeViewAndOrNode.Tag = whereAndOr;
				collection.Insert ( 1 , newTreeViewAndOrNode );
			}
		}
		#endregion
		#region Add
		/// <summary>
		/// Appends after the last node in the sibling list that contains treeViewNode, through
		/// InsertNext, so model and view change together.
		/// </summary>
		private TreeNode Add ( TreeNode treeViewNode , WhereItem whereItem )
		{
			TreeNodeCollection collection = GetTreeViewNodeCollection ( treeViewNode );
			return ( InsertNext ( collection[ collection.Count - 1 ] , whereItem ) );
		}
		/// <summary>
		/// In an empty view the first condition goes in through InsertRootChild; otherwise it is
		/// appended after the last top-level node.
		/// </summary>
		private TreeNode AddRootChild ( WhereItem whereItem )
		{
			if ( Nodes.Count == 0 )
			{
				return ( InsertRootChild ( whereItem ) );
			}
			else
			{
				return ( Add ( Nodes[ 0 ] , whereItem ) );
			}
		}
		/// <summary>
		/// Works on the node's own children: with none yet it calls InsertChild, otherwise it
		/// appends after the last child.
		/// </summary>
		private void AddChild ( TreeNode treeViewNode , WhereItem whereItem )
		{
			if ( treeViewNode.Nodes.Count == 0 )
			{
				InsertChild ( treeViewNode , whereItem );
			}
			else
			{
				Add ( treeViewNode.Nodes[ 0 ] , whereItem );
			}
		}
		#endregion

		#region Create New Element
		/// <summary>
		/// Inserts after the selection, or appends at top level when nothing is selected, then
		/// selects the new condition.
		/// </summary>
		public void AddNew ( WhereItem whereItem )
		{
			TreeNode whereTreeViewNode = SelectedNode;
			TreeNode newTreeViewNode = null;
			if ( whereTreeViewNode == null )
			{
				newTreeViewNode = AddRootChild ( whereItem );
			}
			else
			{
				newTreeViewNode = InsertNext ( whereTreeViewNode , whereItem );
			}

			SelectedNode = newTreeViewNode;
		}
		#endregion
		#region Delete
		/// <summary>
		/// A connector cannot be deleted alone. Deleting a condition or group removes it together
		/// with one neighbouring connector, first in the model and then in the view, and any group
		/// left empty is removed as well.
		/// </summary>
		public void Delete ()
		{
			TreeNode whereTreeViewNode = SelectedNode;
			if ( whereTreeViewNode == null )
				return;

			WhereTreeNode whereTreeNode = whereTreeViewNode.Tag as WhereTreeNode;
			if ( whereTreeNode == null )
			{
				System.Diagnostics.Debug.Assert ( false );
				return;
			}
			object o = whereTreeNode.data;
			if ( o is WhereAndOr )
				return;

			whereTreeNode.RecursiveDelete (); // deletes where node and possibly parents
			RecursiveDeleteTreeViewNode ( whereTreeViewNode ); // deletes tree view node and possibly parents
		}
		/// <summary>
		/// Removes the node and one neighbouring connector and moves the selection to a nearby
		/// item. A first node takes the connector after it; any other node takes the one before it.
		/// Because siblings alternate, more than one sibling means at least three, so collection[2]
		/// exists. Example: deleting B (index 2) from [A, and1, B, and2, C] picks C, then
		/// RemoveAt(2) and RemoveAt(1) leave [A, and2, C]. This matches
		/// WhereTreeNode.RecursiveDelete, which prefers the previous connector.
		/// </summary>
		private void RecursiveDeleteTreeViewNode ( TreeNode treeViewNode )
		{
			TreeNode parentTreeViewNode = treeViewNode.Parent;

			TreeNodeCollection collection = GetTreeViewNodeCollection ( treeViewNode );
			int index = treeViewNode.Index;
			int removeIndex = -1;
			TreeNode newTreeViewNode = null;
			if ( collection.Count > 1 )
				if ( index == 0 )
				{
					removeIndex = 0;
					newTreeViewNode = collection[ 2 ];
				}
				else
				{
					removeIndex = index - 1;
					if ( index == collection.Count - 1 )
						newTreeViewNode = collection[ index - 2 ];
					else
						newTreeViewNode = collection[ index + 2 ];
				}

			// The node is removed before its neighbour; at index 0 the following connector has
			// shifted down to 0, which is why removeIndex is 0 in that case.
			collection.RemoveAt ( index );
			if ( removeIndex >= 0 )
				collection.RemoveAt ( removeIndex );

			if ( newTreeViewNode != null )
				SelectedNode = newTreeViewNode;

			// A group left with no children is deleted the same way, mirroring the model, which
			// removes empty non-root groups.
			if ( parentTreeViewNode != null && parentTreeViewNode.Nodes.Count == 0 )
				RecursiveDeleteTreeViewNode ( parentTreeViewNode );
		}
		#endregion

		#region Recursive Copy & Paste Tree Expanded/Collapsed State
		/// <summary>
		/// Walks both subtrees by matching index; the target must have at least as many children,
		/// which holds for the clones made in the move methods.
		/// </summary>
		private void RecursiveCopyExpandedState ( TreeNode fromTreeViewNode , TreeNode toTreeViewNode )
		{
			if ( fromTreeViewNode.IsExpanded )
				toTreeViewNode.Expand ();
			else
				toTreeViewNode.Collapse ();

			for ( int n = 0 ; n < fromTreeViewNode.Nodes.Count ; n++ )
				RecursiveCopyExpandedState ( fromTreeViewNode.Nodes[ n ] , toTreeViewNode.Nodes[ n ] );
		}
		#endregion

		#region Move
		/// <summary>
		/// Moves the selected condition or group one step back. The model makes the move with
		/// copies and returns the new item and connector nodes. The view inserts a clone of the
		/// selected TreeNode, tagged with the new model item, plus a new connector node, then
		/// deletes the original as Delete does, which removes one neighbouring connector.
		/// </summary>
		public void MoveToPrevious ()
		{
			TreeNode fromTreeViewNode = SelectedNode;
			if ( fromTreeViewNode == null )
				return;

			WhereTreeNode fromTNModel = fromTreeViewNode.Tag as WhereTreeNode;
			if ( fromTNModel == null )
			{
				System.Diagnostics.Debug.Assert ( false );
				return;
			}
			object fromOModel = fromTNModel.data;

			// A first node at top level has nowhere to go, and connectors are never moved.
			if ( fromTNModel.isFirst && fromTNModel.isTop )
				return;
			if ( fromOModel is WhereAndOr )
				return;

			WhereTreeNode toAndOrTNModel;
			WhereTreeNode toWhereTNModel;
			fromTNModel.MoveToPrevious ( out toAndOrTNModel , out toWhereTNModel );

			TreeNode toTreeViewNode = fromTreeViewNode.Clone () as TreeNode;
			toTreeViewNode.Tag = toWhereTNModel;
			TreeNode toTreeViewAndOrNode = new TreeNode ( toAndOrTNModel.ToString () );
			toTreeViewAndOrNode.Tag = toAndOrTNModel;

			// First in its group: the item leaves the group and goes in front of it; the guard
			// above ensures that such a node has a parent.
			if ( fromTreeViewNode.PrevNode == null )
			{
				// The group is first in its list, so the result is [item, connector, group, ...];
				// inserting the connector at 0 and then the item at 0 gives that order.
				if ( fromTreeViewNode.Parent.PrevNode == null )
				{
					TreeNodeCollection collection = GetTreeViewNodeCollection ( fromTreeViewNode.Parent );
					collection.Insert ( 0 , toTreeViewAndOrNode );
					collection.Insert ( 0 , toTreeViewNode );
				}
				else
				{
					TreeNodeCollection collection = GetTreeViewNodeCollection ( fromTreeViewNode.Parent );
					int index = fromTreeViewNode.Parent.Index;
					// Example: for [X, c, G] with G at 2, inserting the item and then the
					// connector at 1 gives [X, connector, item, c, G], matching the model's two
					// InsertPrevious calls on the connector before G.
					collection.Insert ( index - 1 , toTreeViewNode );
					collection.Insert ( index - 1 , toTreeViewAndOrNode );
				}
			}
			else
			{
				// Two back is the previous condition or group across the connector; a group takes
				// the item as its last child, otherwise the item swaps places with it.
				WhereTreeNode wtn = fromTreeViewNode.PrevNode.PrevNode.Tag as WhereTreeNode;
				if ( wtn.data is WhereClause )
				{
					TreeNodeCollection collection = fromTreeViewNode.PrevNode.PrevNode.Nodes;
					collection.Add ( toTreeViewAndOrNode );
					collection.Add ( toTreeViewNode );
				}
				else
				{
					TreeNodeCollection collection = GetTreeViewNodeCollection ( fromTreeViewNode );
					int index = fromTreeViewNode.Index;
					// Example: moving B (index 2) in [A, and1, B], the connector and then the item
					// go in at 0, giving [B', connector, A, and1, B]; deleting B removes and1 and
					// leaves [B', connector, A].
					collection.Insert ( index - 2 , toTreeViewAndOrNode );
					collection.Insert ( index - 2 , toTreeViewNode );
				}
			}

			RecursiveCopyExpandedState ( fromTreeViewNode , toTreeViewNode );
			RecursiveDeleteTreeViewNode ( fromTreeViewNode );
			SelectedNode = toTreeViewNode;
		}
		/// <summary>
		/// Mirror of MoveToPrevious: moves the selected node one step forward, to the front of a
		/// following group, or out to just after its own group when it is last.
		/// </summary>
		public void MoveToNext ()
		{
			TreeNode fromTreeViewNode = SelectedNode;
			if ( fromTreeViewNode == null )
				return;

			WhereTreeNode fromTNModel = fromTreeViewNode.Tag as WhereTreeNode;
			if ( fromTNModel == null )
			{
				System.Diagnostics.Debug.Assert ( false );
				return;
			}
			object fromOModel = fromTNModel.data;

			if ( fromTNModel.isLast && fromTNModel.isTop )
				return;
			if ( fromOModel is WhereAndOr )
				return;

			WhereTreeNode toAndOrTNModel;
			WhereTreeNode toWhereTNModel;
			fromTNModel.MoveToNext ( out toAndOrTNModel , out toWhereTNModel );

			TreeNode toTreeViewNode = fromTreeViewNode.Clone () as TreeNode;
			toTreeViewNode.Tag = toWhereTNModel;
			TreeNode toTreeViewAndOrNode = new TreeNode ( toAndOrTNModel.ToString () );
			toTreeViewAndOrNode.Tag = toAndOrTNModel;

			// Two ahead is the next condition or group. Example: moving B (index 0) in [B, and1,
			// C], the item and then the connector go in at 3, giving [B, and1, C, connector, B'];
			// deleting B removes and1 and leaves [C, connector, B'].
			if ( fromTreeViewNode.NextNode != null )
			{
				WhereTreeNode wtn = fromTreeViewNode.NextNode.NextNode.Tag as WhereTreeNode;
				if ( !( wtn.data is WhereClause ) )
				{
					TreeNodeCollection collection = GetTreeViewNodeCollection ( fromTreeViewNode );
					int index = fromTreeViewNode.Index;
					collection.Insert ( index + 3 , toTreeViewNode );
					collection.Insert ( index + 3 , toTreeViewAndOrNode );
				}
				else
				{
					// A following group takes the item as its first child, ahead of the new
					// connector.
					TreeNodeCollection collection = fromTreeViewNode.NextNode.NextNode.Nodes;
					collection.Insert ( 0 , toTreeViewAndOrNode );
					collection.Insert ( 0 , toTreeViewNode );
				}
			}
			else
			{
				// Last in its group: the guard above ensures a parent, and the item lands right
				// after it as [group, connector, item].
				TreeNodeCollection collection = GetTreeViewNodeCollection ( fromTreeViewNode.Parent );
				int index = fromTreeViewNode.Parent.Index;
				collection.Insert ( index + 1 , toTreeViewNode );
				collection.Insert ( index + 1 , toTreeViewAndOrNode );
			}

			RecursiveCopyExpandedState ( fromTreeViewNode , toTreeViewNode );
			RecursiveDeleteTreeViewNode ( fromTreeViewNode );
			SelectedNode = toTreeViewNode;
		}
		/// <summary>
		/// Moves the selected node out of its group to just after the group, as [group, connector,
		/// item]; top-level nodes and connectors stay where they are.
		/// </summary>
		public void MoveToParent ()
		{
			TreeNode fromTreeViewNode = SelectedNode;
			if ( fromTreeViewNode == null )
				return;

			WhereTreeNode fromTNModel = fromTreeViewNode.Tag as WhereTreeNode;
			if ( fromTNModel == null )
			{
				System.Diagnostics.Debug.Assert ( false );
				return;
			}
			object fromOModel = fromTNModel.data;

			if ( fromTNModel.isTop )
				return;
			if ( fromOModel is WhereAndOr )
				return;

			WhereTreeNode toAndOrTNModel;
			WhereTreeNode toWhereTNModel;
			fromTNModel.MoveToParent ( out toAndOrTNModel , out toWhereTNModel );

			TreeNode toTreeViewNode = fromTreeViewNode.Clone () as TreeNode;
			toTreeViewNode.Tag = toWhereTNModel;
			TreeNode toTreeViewAndOrNode = new TreeNode ( toAndOrTNModel.ToString () );
			toTreeViewAndOrNode.Tag = toAndOrTNModel;

			int index = fromTreeViewNode.Parent.Index;
			TreeNodeCollection collection = GetTreeViewNodeCollection ( fromTreeViewNode.Parent );
			collection.Insert ( index + 1 , toTreeViewNode );
			collection.Insert ( index + 1 , toTreeViewAndOrNode );

			RecursiveCopyExpandedState ( fromTreeViewNode , toTreeViewNode );
			RecursiveDeleteTreeViewNode ( fromTreeViewNode );
			SelectedNode = toTreeViewNode;
		}
		/// <summary>
		/// Wraps the selected condition or group in a new group at the same place. The model node
		/// is cut and reattached under the new group rather than copied, so the cloned TreeNode's
		/// Tag still points at it. Connectors do not change, because the group takes the item's
		/// slot between them.
		/// </summary>
		public void MoveToChild ()
		{
			TreeNode fromTreeViewNode = SelectedNode;
			if ( fromTreeViewNode == null )
				return;

			WhereTreeNode fromTNModel = fromTreeViewNode.Tag as WhereTreeNode;
			if ( fromTNModel == null )
			{
				System.Diagnostics.Debug.Assert ( false );
				return;
			}
			object fromOModel = fromTNModel.data;

			if ( fromOModel is WhereAndOr )
				return;

			CTreeNode toChildTNModel = null;
			WhereClause whereClause = new WhereClause ();
			// parent and previous are read before Cut detaches the node; a first node's group goes
			// in as the parent's child, any other node's group goes after its previous sibling.
			if ( fromTNModel.isFirst )
			{
				CTreeNode parentTNModel = fromTNModel.parent;
				fromTNModel.Cut ();
				toChildTNModel = parentTNModel.InsertChild ( whereClause );
			}
			else
			{
				CTreeNode previousTNModel = fromTNModel.previous;
				fromTNModel.Cut ();
				toChildTNModel = previousTNModel.InsertNext ( whereClause );
			}
			toChildTNModel.InsertChild ( fromTNModel );

			TreeNodeCollection collection = GetTreeViewNodeCollection ( fromTreeViewNode );
			int index = fromTreeViewNode.Index;
			TreeNode toTreeViewNode = new TreeNode ( toChildTNModel.ToString () );
			toTreeViewNode.Tag = toChildTNModel;
			collection.Insert ( index , toTreeViewNode );

			TreeNode toTreeViewCopy = fromTreeViewNode.Clone () as TreeNode;
			toTreeViewNode.Nodes.Insert ( 0 , toTreeViewCopy );

			fromTreeViewNode.Remove ();
			SelectedNode = toTreeViewNode.Nodes[ 0 ];
		}
		#endregion
		#endregion
	}
}
