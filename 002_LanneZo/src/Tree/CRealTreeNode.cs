/*
 * Implements a tree of linked nodes: each node holds its parent, its previous and next siblings,
 * and only its first child, so a parent's children form a doubly linked list. A CRootRealTreeNode
 * sits at the top and holds the CTree, which any other node reaches by walking parent links; new
 * and copied nodes are made through that tree's CreateRealNode and CopyRealNode. Inserts, Cut,
 * Delete and Copy rewire these links, and each Move operation is a Cut followed by an insert next
 * to a neighbour captured beforehand. Node links and the root's tree are serialized with version
 * numbers.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.Serialization;

#pragma warning  disable 1591			// disable warnings on XML comments

namespace Tree
{
	/// <summary>
	/// Summary description for realtreenode.
	/// </summary>

[SerializableAttribute]
public class CRealTreeNode : CTreeNode, ISerializable
{
	public CRealTreeNode( object o ) : base(o) {}
	/// <summary>
	/// Takes over the links of another node; a link that is not a CRealTreeNode becomes null
	/// through the as cast.
	/// </summary>
	public CRealTreeNode( CTreeNode o ) : base(o)
	{
		m_parent	= o.parent		as CRealTreeNode;
		m_previous	= o.previous	as CRealTreeNode;
		m_next		= o.next		as CRealTreeNode;
		m_child		= o.child		as CRealTreeNode;
	}

	/// <summary>
	/// Base data is written first. Failures while writing are shown in a message box and not
	/// rethrown.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info,context);
		try 
		{ 
			info.AddValue("RealTreeNodeVersion", 1); 
			info.AddValue("Parent", m_parent);
			info.AddValue("Previous", m_previous);
			info.AddValue("Next", m_next);
			info.AddValue("Child", m_child);
		}
		catch(SerializationException e) 
		{ 
			System.Windows.Forms.MessageBox.Show(e.ToString()); 
		} 
	}

	/// <summary>
	/// Restores the four links written by GetObjectData; read failures are shown and rethrown.
	/// </summary>
	public CRealTreeNode(SerializationInfo info, StreamingContext context):base(info,context)
	{
		try
		{
			int rev = info.GetInt32("RealTreeNodeVersion");
			m_parent = (CRealTreeNode)info.GetValue("Parent", typeof(CRealTreeNode));
			m_previous = (CRealTreeNode)info.GetValue("Previous", typeof(CRealTreeNode));
			m_next = (CRealTreeNode)info.GetValue("Next", typeof(CRealTreeNode));
			m_child = (CRealTreeNode)info.GetValue("Child", typeof(CRealTreeNode));
		} 
		catch (Exception e) { System.Windows.Forms.MessageBox.Show(e.ToString()); throw; }
	}

	//protection vars
	protected CRealTreeNode	m_parent	= null;
	/// <summary>
	/// m_child points at the first child only; later children are reached through its m_next chain.
	/// </summary>
	protected CRealTreeNode	m_previous	= null;
	protected CRealTreeNode	m_next		= null;
	protected CRealTreeNode	m_child		= null;

	/// <summary>
	/// A detached node, such as one returned by Cut, is its own root, so this asserts and returns
	/// null.
	/// </summary>
	public override CTree tree
	{
		get
		{
			CRootRealTreeNode r = root as CRootRealTreeNode;
			if (r==null) { Debug.Assert(false); return null; }
			return r.tree;
		}
	}
	public override CTreeNode root 
	{ 
		get 
		{ 
			if (this==null) { Debug.Assert(false); return null; }
			CTreeNode node = this; for (;node.parent!=null;node = node.parent) ; return node; 
		} 
	}
	/// <summary>
	/// Example: for root R, its child A and A's child B, B.top stops at A, because A's parent's
	/// parent is null.
	/// </summary>
	public override CTreeNode top 
	{ 
		get 
		{ 
			if (this==null) { Debug.Assert(false); return null; }
			if (isRoot) { Debug.Assert(false); return null; }
			CTreeNode node = this; for (;node.parent.parent!=null;node=node.parent) ; return node; 
		} 
	}
	public override CTreeNode parent 
	{ 
		get 
		{ 
			if (this==null) { Debug.Assert(false); return null; }
			return m_parent; 
		} 
	}
	public override CTreeNode previous 
	{ 
		get 
		{ 
			if (this==null) { Debug.Assert(false); return null; }
			return m_previous; 
		} 
	}
	public override CTreeNode next 
	{ 
		get 
		{ 
			if (this==null) { Debug.Assert(false); return null; }
			return m_next; 
		} 
	}
	public override CTreeNode child 
	{ 
		get 
		{ 
			if (this==null) { Debug.Assert(false); return null; }
			return m_child; 
		} 
	}
	public override CTreeNode first 
	{ 
		get 
		{ 
			if (this==null) { Debug.Assert(false); return null; }
			CTreeNode node = this; for (;node.previous!=null;node=node.previous) ; return node; 
		} 
	}
	public override CTreeNode last 
	{ 
		get 
		{ 
			if (this==null) { Debug.Assert(false); return null; }
			CTreeNode node = this; for (;node.next!=null;node=node.next) ; return node; 
		} 
	}
	public override bool isRoot		{ get { if (this==null) { Debug.Assert(false); return false; } return m_parent==null; } }
	public override bool hasParent	{ get { if (this==null) { Debug.Assert(false); return false; } return m_parent!=null; } }
	public override bool hasPrevious{ get { if (this==null) { Debug.Assert(false); return false; } return m_previous!=null; } }
	public override bool hasNext	{ get { if (this==null) { Debug.Assert(false); return false; } return m_next!=null; } }
	public override bool hasChild	{ get { if (this==null) { Debug.Assert(false); return false; } return m_child!=null; } }
	public override bool isFirst	{ get { if (this==null) { Debug.Assert(false); return false; } return m_previous==null; } }
	public override bool isLast		{ get { if (this==null) { Debug.Assert(false); return false; } return m_next==null; } }
	/// <summary>
	/// True when the node sits directly under the root.
	/// </summary>
	public override bool isTop		{ get { if (this==null) { Debug.Assert(false); return false; } if (isRoot) { Debug.Assert(false); return false; } return m_parent.m_parent==null; } }

	/// <summary>
	/// The object overloads wrap o in a node made by the tree, link it in and return it; the root
	/// has no siblings, so sibling inserts on it are refused.
	/// </summary>
	public override CTreeNode InsertPrevious( object o ) { if (this==null) { Debug.Assert(false); return null; } if (isRoot) { Debug.Assert(false); return null; } CRealTreeNode newnode = tree.CreateRealNode(o); InsertPrevious(newnode); return newnode; }
	public override CTreeNode InsertNext( object o ) { if (this==null) { Debug.Assert(false); return null; } if (isRoot) { Debug.Assert(false); return null; } CRealTreeNode newnode = tree.CreateRealNode(o); InsertNext(newnode); return newnode; }
	public override CTreeNode InsertChild( object o ) { if (this==null) { Debug.Assert(false); return null; } CRealTreeNode newnode = tree.CreateRealNode(o); InsertChild(newnode); return newnode; }
	/// <summary>
	/// Appends after the last node in this sibling list.
	/// </summary>
	public override CTreeNode Add( object o ) { if (this==null) { Debug.Assert(false); return null; } if (isRoot) { Debug.Assert(false); return null; } return last.InsertNext(o); }
	/// <summary>
	/// Appends as the last child, or becomes the only child when there are none.
	/// </summary>
	public override CTreeNode AddChild( object o ) { if (this==null) { Debug.Assert(false); return null; } if (m_child!=null) return m_child.Add(o); else return InsertChild(o); }
	
	/// <summary>
	/// A null link maps to null; a node of another type asserts and also yields null.
	/// </summary>
	protected CRealTreeNode GetRealTreeNode( CTreeNode n ) { if (n==null) return null; CRealTreeNode r = n as CRealTreeNode; if (r==null) { Debug.Assert(false); return null; } return r; }

	//local member for Copy()
	private void CopyChildNodes( CRealTreeNode newNode, CRealTreeNode oldNode )
	{
		// Copies oldNode's children in order under newNode and recurses into each. Example:
		// children A and B give A2, which becomes newNode's first child with no previous, then B2
		// with previous A2, and A2's next is set to B2.
		CRealTreeNode last = null;
		for (CRealTreeNode old=oldNode.m_child; old!=null; old=old.m_next)
		{
			CRealTreeNode r = tree.CopyRealNode(old);
			if (old.m_previous==null) newNode.m_child = r;
			r.m_parent = newNode;
			r.m_previous = last;
			if (last!=null) last.m_next = r;
			CopyChildNodes(r,old);
			last = r;
		}
	}

	/// <summary>
	/// If this node was first, the new node has no previous and takes over the parent's first-child
	/// pointer.
	/// </summary>
	public override void InsertPrevious( CTreeNode node )
	{
		if (this==null) { Debug.Assert(false); return; }
		if (isRoot) { Debug.Assert(false); return; }
		CRealTreeNode r = GetRealTreeNode(node);
		r.m_parent		= m_parent;
		r.m_previous	= m_previous;
		r.m_next		= this;
		m_previous		= r;
		if (r.m_previous != null) r.m_previous.m_next = r;
		else r.m_parent.m_child = r;
	}
	/// <summary>
	/// The parent's child pointer needs no change, because the new node is never first.
	/// </summary>
	public override void InsertNext( CTreeNode node )
	{
		if (this==null) { Debug.Assert(false); return; }
		if (isRoot) { Debug.Assert(false); return; }
		CRealTreeNode r = GetRealTreeNode(node);
		r.m_parent		= m_parent;
		r.m_previous	= this;
		r.m_next		= m_next;
		m_next			= r;
		if (r.m_next != null) r.m_next.m_previous = r;
	}
	/// <summary>
	/// Puts node in front of the existing children, making it the first child.
	/// </summary>
	public override void InsertChild( CTreeNode node )
	{
		if (this==null) { Debug.Assert(false); return; }
		CRealTreeNode r = GetRealTreeNode(node);
		r.m_parent		= this;
		r.m_next		= m_child;
		m_child			= r;
		if (r.m_next != null) r.m_next.m_previous = r;
	}
	public override void Add( CTreeNode node ) { if (this==null) { Debug.Assert(false); return; } if (isRoot) { Debug.Assert(false); return; } last.InsertNext(node); }
	public override void AddChild( CTreeNode node ) { if (this==null) { Debug.Assert(false); return; } if (m_child!=null) m_child.Add(node); else InsertChild(node); }
	/// <summary>
	/// Unlinks through Delete, then clears the node's own parent and sibling links; m_child is
	/// kept, so the whole subtree moves with it.
	/// </summary>
	public override CTreeNode Cut()
	{
		if (this==null) { Debug.Assert(false); return null; }
		if (isRoot) { Debug.Assert(false); return null; }
		Delete();
		m_parent	= null;
		m_previous	= null;
		m_next		= null;
		return this;
	}
	/// <summary>
	/// Makes a detached deep copy of this node and its subtree; the copy has no parent or siblings.
	/// </summary>
	public override CTreeNode Copy()
	{
		if (this==null) { Debug.Assert(false); return null; }
		if (isRoot) { Debug.Assert(false); return null; }
		CRealTreeNode r = tree.CopyRealNode(this);
		r.m_parent		= null;
		r.m_previous	= null;
		r.m_next		= null;
		r.m_child		= null;
		CopyChildNodes(r,this);
		return r;
	}
	/// <summary>
	/// Splices the node out of its sibling list and moves the parent's first-child pointer when the
	/// node was first, but leaves the node's own links set; Cut clears them.
	/// </summary>
	public override CTreeNode Delete()
	{
		if (this==null) { Debug.Assert(false); return null; }
		if (isRoot) { Debug.Assert(false); return null; }
		if (m_next != null) m_next.m_previous = m_previous;
		if (m_previous != null)
			m_previous.m_next = m_next;
		else
		{
			m_parent.m_child = m_next;
			Debug.Assert(m_next==null || m_next.m_previous==null);
		}
		return this;
	}
	
	/// <summary>
	/// A top node cannot move up, because its new place would be next to the root, and the root
	/// refuses sibling inserts.
	/// </summary>
	public override bool canMoveToParent	{ get { if (this==null) return false; if (isRoot) return false; if (isTop) return false; return true; } }
	public override bool canMoveToPrevious	{ get { if (this==null) return false; if (isRoot) return false; if (isFirst) return false; return true; } }
	public override bool canMoveToNext		{ get { if (this==null) return false; if (isRoot) return false; if (isLast) return false; return true; } }
	/// <summary>
	/// Moving to child needs a previous sibling to act as the new parent.
	/// </summary>
	public override bool canMoveToChild		{ get { if (this==null) return false; if (isRoot) return false; if (isFirst) return false; return true; } }
	public override bool canMoveToFirst		{ get { if (this==null) return false; if (isRoot) return false; if (isFirst) return false; return true; } }
	public override bool canMoveToLast		{ get { if (this==null) return false; if (isRoot) return false; if (isLast) return false; return true; } }

	/// <summary>
	/// Neighbours are captured before Cut because Cut clears this node's links; here the node
	/// becomes the next sibling of its former parent.
	/// </summary>
	public override void MoveToParent()		{ if (this==null) { Debug.Assert(false); return; } if (isRoot) { Debug.Assert(false); return; } if (isTop) { Debug.Assert(false); return; } CRealTreeNode oldparent = m_parent; CTreeNode cut = Cut(); oldparent.InsertNext(cut); }
	/// <summary>
	/// Swaps places with the previous sibling by inserting in front of it.
	/// </summary>
	public override void MoveToPrevious()	{ if (this==null) { Debug.Assert(false); return; } if (isRoot) { Debug.Assert(false); return; } if (isFirst) { Debug.Assert(false); return; } CRealTreeNode sibling = m_previous; CTreeNode cut = Cut(); sibling.InsertPrevious(cut); }
	public override void MoveToNext()		{ if (this==null) { Debug.Assert(false); return; } if (isRoot) { Debug.Assert(false); return; } if (isLast) { Debug.Assert(false); return; } CRealTreeNode sibling = m_next; CTreeNode cut = Cut(); sibling.InsertNext(cut); }
	/// <summary>
	/// The node becomes the last child of its former previous sibling.
	/// </summary>
	public override void MoveToChild()		{ if (this==null) { Debug.Assert(false); return; } if (isRoot) { Debug.Assert(false); return; } if (isFirst) { Debug.Assert(false); return; } CRealTreeNode newparent = m_previous; CTreeNode cut = Cut(); newparent.AddChild(cut); }
	/// <summary>
	/// first and last are read before Cut; the isFirst and isLast checks ensure they are a
	/// different node from this one.
	/// </summary>
	public override void MoveToFirst()		{ if (this==null) { Debug.Assert(false); return; } if (isRoot) { Debug.Assert(false); return; } if (isFirst) { Debug.Assert(false); return; } CTreeNode sibling = first; CTreeNode cut = Cut(); sibling.InsertPrevious(cut); }
	public override void MoveToLast()		{ if (this==null) { Debug.Assert(false); return; } if (isRoot) { Debug.Assert(false); return; } if (isLast) { Debug.Assert(false); return; } CTreeNode sibling = last; CTreeNode cut = Cut(); sibling.InsertNext(cut); }

	/// <summary>
	/// Counts this node plus all its descendants: a node with two leaf children gives 1 + 1 + 1 =
	/// 3, while DirectChildCount counts only the immediate children.
	/// </summary>
	public override int count	{ get { int sum = 1; for (CTreeNode n=child; n!=null; n=n.next) sum += n.count; return sum; } }
	public override int DirectChildCount { get { int sum = 0; for (CTreeNode n=child; n!=null; n=n.next) sum++; return sum; } }
}


/// <summary>
/// The root node, holding the data "ROOT"; it alone stores the CTree, which the tree property on
/// other nodes reaches through root.
/// </summary>
[SerializableAttribute]
public class CRootRealTreeNode : CRealTreeNode, ISerializable
{
	public CRootRealTreeNode( CTree tree ) : base("ROOT") { m_tree = tree; }
	public override CTree tree { get { return m_tree; } }
	private CTree m_tree = null;

	/// <summary>
	/// Writes the node data through the base first, then the tree reference under its own version
	/// key.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info,context);
		try 
		{ 
			info.AddValue("RootRealTreeNodeVersion", 1); 
			info.AddValue("Tree", m_tree);
		}
		catch(SerializationException e) 
		{ 
			System.Windows.Forms.MessageBox.Show(e.ToString()); 
		} 
	}

	public CRootRealTreeNode(SerializationInfo info, StreamingContext context):base(info,context)
	{
		try
		{
			int rev = info.GetInt32("RootRealTreeNodeVersion");
			m_tree = (CTree)info.GetValue("Tree", typeof(CTree));
		} 
		catch (Exception e) { System.Windows.Forms.MessageBox.Show(e.ToString()); throw; }
	}

}

}
