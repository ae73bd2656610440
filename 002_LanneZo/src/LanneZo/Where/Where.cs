/*
 * Model for a filter condition tree built on the Tree framework. Each WhereTreeNode carries one of
 * three kinds of data: a WhereClause group whose children form a nested list, a WhereAndOr
 * connector, or a WhereItem condition; sibling lists alternate conditions or groups with
 * connectors. The insert, delete and move methods keep that alternation by adding or removing a
 * connector with each item, and moves work on copies made with Copy, followed by RecursiveDelete
 * of the original. WhereTree supplies the factory methods so the base tree creates and copies
 * WhereTreeNodes, and both classes write a version entry when serialized.
 */
using System;
using System.Runtime.Serialization;

namespace LanneZo.Where
{
	[Serializable]
	public class WhereTreeNode : Tree.CRealTreeNode , ISerializable
	{

		#region Constructors
		public WhereTreeNode ( object o )
			: base ( o )
		{
		}
		/// <summary>
		/// Copy constructor used by WhereTree.CopyRealNode: the data is replaced by a new object of
		/// the same kind, with connectors and conditions copied through their own copy constructors
		/// and groups getting a new empty WhereClause.
		/// </summary>
		public WhereTreeNode ( Tree.CTreeNode o )
			: base ( o )
		{
			data = null;

			if ( o.data is WhereClause )
				data = new WhereClause ();
			if ( o.data is WhereAndOr )
				data = new WhereAndOr ( o.data as WhereAndOr );
			if ( o.data is WhereItem )
				data = new WhereItem ( o.data as WhereItem );

			if ( data == null )
				System.Diagnostics.Debug.Assert ( false );
		}
		#endregion

		#region Value Equality
		/// <summary>
		/// Deep structural comparison: null equals only null; otherwise data types and values must
		/// match, then the same number of direct children is compared pairwise by recursion, and
		/// the equal counts make both child chains end together.
		/// </summary>
		static public bool ValueEquals ( WhereTreeNode o , WhereTreeNode p )
		{
			if ( o == null && p == null )
				return ( true );
			else if ( o == null || p == null )
				return ( false );
			else if ( o.data.GetType () != p.data.GetType () )
				return ( false );
			else if ( o.data is WhereClause && !WhereClause.ValueEquals ( (WhereClause)o.data , (WhereClause)p.data ) )
				return ( false );
			else if ( o.data is WhereAndOr && !WhereAndOr.ValueEquals ( (WhereAndOr)o.data , (WhereAndOr)p.data ) )
				return ( false );
			else if ( o.data is WhereItem && !WhereItem.ValueEquals ( (WhereItem)o.data , (WhereItem)p.data ) )
				return ( false );
			else if ( o.DirectChildCount != p.DirectChildCount )
				return ( false );
			else
			{
				Tree.CTreeNode oChild = o.child;
				Tree.CTreeNode pChild = p.child;
				while ( oChild != null && pChild != null )
				{
					if ( !ValueEquals ( (WhereTreeNode)oChild , (WhereTreeNode)pChild ) )
						return ( false );
					oChild = oChild.next;
					pChild = pChild.next;
				}
				return ( true );
			}
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Writes a version entry after the base data; a SerializationException here is shown in a
		/// message box and not passed on.
		/// </summary>
		public void GetObjectData ( SerializationInfo info , StreamingContext context )
		{
			base.GetObjectData ( info , context );

			try
			{
				info.AddValue ( "WhereTreeNodeVersion" , 1 );
			}
			catch ( SerializationException e )
			{
				System.Windows.Forms.MessageBox.Show ( e.ToString () );
			}
		}
		/// <summary>
		/// The version is read but not yet used; a missing entry shows a message box and fails the
		/// load.
		/// </summary>
		public WhereTreeNode ( SerializationInfo info , StreamingContext context )
			: base ( info , context )
		{
			try
			{
				int version = info.GetInt32 ( "WhereTreeNodeVersion" );
			}
			catch ( Exception e )
			{
				System.Windows.Forms.MessageBox.Show ( e.ToString () );
				throw;
			}
		}
		#endregion

		/// <summary>
		/// Passes sql to every WhereItem in this subtree, depth first through child and next.
		/// </summary>
		internal void Fixup ( CSql sql )
		{
			if ( data is WhereItem )
				( data as WhereItem ).Fixup ( sql );

			Tree.CTreeNode treeNode = child;
			while ( treeNode != null )
			{
				( treeNode as WhereTreeNode ).Fixup ( sql );
				treeNode = treeNode.next;
			}
		}

		/// <summary>
		/// When this node is a connector, it works from the condition before it. Result: this item,
		/// new connector, new condition, then whatever followed.
		/// </summary>
		public void InsertNext ( WhereItem whereItem , out WhereTreeNode newWhereAndOrNode , out WhereTreeNode newWhereItemNode )
		{
			WhereTreeNode whereTreeNode = this;

			if ( whereTreeNode.data is WhereAndOr )
				whereTreeNode = previous as WhereTreeNode;

			newWhereAndOrNode = new WhereTreeNode ( new WhereAndOr () );
			whereTreeNode.InsertNext ( newWhereAndOrNode );

			newWhereItemNode = new WhereTreeNode ( whereItem );
			newWhereAndOrNode.InsertNext ( newWhereItemNode );
		}
		/// <summary>
		/// hasChild is read before the insert changes it: a connector is added after the new
		/// condition only when the root already had children, so newWhereAndOrNode stays null for
		/// the first condition.
		/// </summary>
		static public void InsertRootChild ( Tree.CRootRealTreeNode rootTreeNode , WhereItem whereItem , out WhereTreeNode newWhereAndOrNode , out WhereTreeNode newWhereItemNode )
		{
			newWhereAndOrNode = null;
			newWhereItemNode = null;

			bool hasChild = rootTreeNode.hasChild;
			newWhereItemNode = new WhereTreeNode ( whereItem );
			rootTreeNode.InsertChild ( newWhereItemNode );
			if ( hasChild )
			{
				newWhereAndOrNode = new WhereTreeNode ( new WhereAndOr () );
				newWhereItemNode.InsertNext ( newWhereAndOrNode );
			}
		}
		/// <summary>
		/// Same steps as InsertRootChild, but under this node.
		/// </summary>
		public void InsertChild ( WhereItem whereItem , out WhereTreeNode newWhereAndOrNode , out WhereTreeNode newWhereItemNode )
		{
			newWhereAndOrNode = null;
			newWhereItemNode = null;

			bool hasChild = this.hasChild;
			newWhereItemNode = new WhereTreeNode ( whereItem );
			InsertChild ( newWhereItemNode );
			if ( hasChild )
			{
				newWhereAndOrNode = new WhereTreeNode ( new WhereAndOr () );
				System.Diagnostics.Debug.Assert ( false );
				newWhereItemNode.InsertNext ( newWhereAndOrNode );
			}
		}
		/// <summary>
		/// Deletes this node plus one neighbouring connector, the previous one if there is one,
		/// else the next. If that empties a non-root parent group, the group deletes itself the
		/// same way, and so on upward; the root is never removed. Example: when group G holds only
		/// X, deleting X empties G, which then goes with its own connector.
		/// </summary>
		public void RecursiveDelete ()
		{
			Tree.CTreeNode parentTreeNode = parent;

			if ( parentTreeNode == null )
				System.Diagnostics.Debug.Assert ( false );
			else
			{ 
				Tree.CTreeNode removeTreeNode = null;
				if ( hasPrevious )
					removeTreeNode = previous;
				else if ( hasNext )
					removeTreeNode = next;

				Delete ();
				if ( removeTreeNode != null )
					removeTreeNode.Delete ();

				if ( !parentTreeNode.hasChild && !parentTreeNode.isRoot )
				{
					WhereTreeNode parentWhereTreeNode = parentTreeNode as WhereTreeNode;
					if ( parentWhereTreeNode == null )
						System.Diagnostics.Debug.Assert ( false );
					else
						parentWhereTreeNode.RecursiveDelete ();
				}
			}
		}
		/// <summary>
		/// Copies this node to just after its parent as [parent, connector, copy], then deletes the
		/// original. Connector choice: a copy of the one before this node when there is one; when
		/// this is the only child of a non-first group, a copy of the one before the group;
		/// otherwise a new one. Example: [G] holding only X becomes [G, new, X']; deleting X
		/// empties G, and G, having no previous, deletes its next node, the new connector, leaving
		/// [X'].
		/// </summary>
		public void MoveToParent ( out WhereTreeNode newWhereAndOrNode , out WhereTreeNode newWhereItemNode )
		{
			newWhereItemNode = Copy () as WhereTreeNode;

			if ( isFirst )
				if ( isLast && !parent.isFirst )
					newWhereAndOrNode = parent.previous.Copy () as WhereTreeNode;
				else
					newWhereAndOrNode = new WhereTreeNode ( new WhereAndOr () );
			else
				newWhereAndOrNode = previous.Copy () as WhereTreeNode;

			parent.InsertNext ( newWhereItemNode );
			parent.InsertNext ( newWhereAndOrNode );

			RecursiveDelete ();
		}
		/// <summary>
		/// Copies this node one step back and deletes the original, which takes one neighbouring
		/// connector with it; the view's MoveToPrevious makes the same changes to the TreeNodes.
		/// </summary>
		public void MoveToPrevious ( out WhereTreeNode newWhereAndOrNode , out WhereTreeNode newWhereItemNode )
		{
			newWhereItemNode = Copy () as WhereTreeNode;

			if ( isFirst )
				if ( parent.isFirst )
				{
					if ( isLast )
						newWhereAndOrNode = new WhereTreeNode ( new WhereAndOr () );
					else
						newWhereAndOrNode = next.Copy () as WhereTreeNode;

					parent.InsertPrevious ( newWhereItemNode );
					parent.InsertPrevious ( newWhereAndOrNode );
				}
				else
				{
					newWhereAndOrNode = parent.previous.Copy () as WhereTreeNode;

					parent.previous.InsertPrevious ( newWhereAndOrNode );
					parent.previous.InsertPrevious ( newWhereItemNode );
				}
			else
			{
				newWhereAndOrNode = previous.Copy () as WhereTreeNode;
				// previous.previous is the condition or group before the preceding connector; a
				// group takes the copy and connector as its last children.
				if ( previous.previous.data is WhereClause )
				{
					previous.previous.AddChild ( newWhereAndOrNode );
					previous.previous.AddChild ( newWhereItemNode );
				}
				else
				{
					previous.previous.InsertPrevious ( newWhereItemNode );
					previous.previous.InsertPrevious ( newWhereAndOrNode );
				}
			}

			RecursiveDelete ();
		}
		/// <summary>
		/// Copies this node one step forward and deletes the original: after the next item, into
		/// the front of a following group, or to just after its own group when it is last.
		/// </summary>
		public void MoveToNext ( out WhereTreeNode newWhereAndOrNode , out WhereTreeNode newWhereItemNode )
		{
			newWhereItemNode = Copy () as WhereTreeNode;

			if ( !isLast )
			{
				newWhereAndOrNode = next.Copy () as WhereTreeNode;
				if ( !( next.next.data is WhereClause ) )
				{
					next.next.InsertNext ( newWhereItemNode );
					next.next.InsertNext ( newWhereAndOrNode );
				}
				else
				{
					next.next.InsertChild ( newWhereAndOrNode );
					next.next.InsertChild ( newWhereItemNode );
				}
			}
			else
			{
				// Last in its group: same connector choice and placement as MoveToParent.
				if ( !isFirst )
					newWhereAndOrNode = previous.Copy () as WhereTreeNode;
				else if ( isLast && !parent.isFirst )
					newWhereAndOrNode = parent.previous.Copy () as WhereTreeNode;
				else
					newWhereAndOrNode = new WhereTreeNode ( new WhereAndOr () );

				parent.InsertNext ( newWhereItemNode );
				parent.InsertNext ( newWhereAndOrNode );
			}

			RecursiveDelete ();
		}
	}

	/// <summary>
	/// Tree whose node factories build WhereTreeNodes, so nodes that the base CTree creates or
	/// copies carry where data.
	/// </summary>
	[Serializable]
	public class WhereTree : Tree.CTree , ISerializable
	{
		// constructor
		public WhereTree ()
		{
		}
		public WhereTree ( WhereTree o )
			: base ( o )
		{
		}
		// factory methods
		public override Tree.CRealTreeNode CreateRealNode ( object oData)
		{
			return new WhereTreeNode ( oData );
		}
		public override Tree.CRealTreeNode CopyRealNode ( Tree.CTreeNode o )
		{
			return new WhereTreeNode ( o );
		}
		#region Value Equality
		/// <summary>
		/// Equal when both are null, or when the top-level lists have the same length and match
		/// pairwise through WhereTreeNode.ValueEquals.
		/// </summary>
		static public bool ValueEquals ( WhereTree o , WhereTree p )
		{
			if ( o == null && p == null )
				return ( true );
			else if ( o == null || p == null )
				return ( false );
			else if ( o.root.DirectChildCount != p.root.DirectChildCount )
				return ( false );
			else
			{
				Tree.CTreeNode oChild = o.root.child;
				Tree.CTreeNode pChild = p.root.child;
				while ( oChild != null && pChild != null )
				{
					if ( !WhereTreeNode.ValueEquals ( (WhereTreeNode)oChild , (WhereTreeNode)pChild ) )
						return ( false );
					oChild = oChild.next;
					pChild = pChild.next;
				}
				return ( true );
			}
		}
		#endregion
		#region Serialization
		/// <summary>
		/// Same pattern as WhereTreeNode: base data first, then a version entry.
		/// </summary>
		public void GetObjectData ( SerializationInfo info , StreamingContext context )
		{
			base.GetObjectData ( info , context );

			try
			{
				info.AddValue ( "WhereTreeVersion" , 1 ); 
			}
			catch ( SerializationException e )
			{
				System.Windows.Forms.MessageBox.Show ( e.ToString () );
			}
		}
		/// <summary>
		/// Reads the version written by GetObjectData; a missing entry shows a message box and
		/// rethrows, which fails the load.
		/// </summary>
		public WhereTree ( SerializationInfo info , StreamingContext context )
			: base ( info , context )
		{
			try
			{
				int version = info.GetInt32 ( "WhereTreeVersion" );
			}
			catch ( Exception e )
			{
				System.Windows.Forms.MessageBox.Show ( e.ToString () );
				throw;
			}
		}
		#endregion
		/// <summary>
		/// Runs WhereTreeNode.Fixup on each top-level node, which recurses through the whole tree.
		/// </summary>
		internal void Fixup ( CSql sql )
		{
			Tree.CTreeNode treeNode = root.child;
			while ( treeNode != null )
			{
				( treeNode as WhereTreeNode ).Fixup ( sql );
				treeNode = treeNode.next;
			}
		}
	}

}
