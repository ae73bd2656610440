/*
 * Provides an ordered tree of data objects under one root node, exposed as an ICollection.
 * Enumeration walks every node below the root in pre-order and yields each node's data. Nodes are
 * made through virtual factory methods so that a derived tree can supply its own node type. The
 * tree serializes as a version number plus its root node.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Runtime.Serialization;

namespace Tree
{
	public class NamespaceDoc
	{
	}

	[Serializable()]
	public class CTree : ICollection, ISerializable
	{
		public CRootRealTreeNode root
		{
			get { return m_root; }
		}
		private CRootRealTreeNode m_root = null;
		public CTree()
		{
			m_root = new CRootRealTreeNode(this);
		}
		/// <summary>
		/// Builds a new root and attaches the Copy() of each top-level node of o, keeping their
		/// order.
		/// </summary>
		public CTree(CTree o)
		{
			m_root = new CRootRealTreeNode(this);
			for(CTreeNode n1 = o.root.child; n1 != null; n1 = n1.next)
			{
				CTreeNode n2 = n1.Copy();
				m_root.AddChild(n2);
			}
		}

		/// <summary>
		/// A SerializationException while writing is shown in a message box and not rethrown.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("TreeVersion", 1);
				info.AddValue("Root", m_root);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		public CTree(SerializationInfo info, StreamingContext context)
		{
			try
			{
				// The version is read but not compared. On any error the message is shown and the
				// load fails.
				int iVersion = info.GetInt32("TreeVersion");
				m_root = (CRootRealTreeNode)info.GetValue("Root", typeof(CRootRealTreeNode));
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Drops all nodes by replacing the root with a new, empty one.
		/// </summary>
		public void Clear()
		{
			m_root = new CRootRealTreeNode(this);
		}

		public virtual CRealTreeNode CreateRealNode(object oData)
		{
			return new CRealTreeNode(oData);
		}

		public virtual CRealTreeNode CopyRealNode(CTreeNode o)
		{
			return new CRealTreeNode(o);
		}

		// ICollection interface implementation	
		public bool IsSynchronized
		{
			get { return false; }
		}
		public object SyncRoot
		{
			get { return this; }
		}
		/// <summary>
		/// Writes one slot per enumerated item, starting at index, in pre-order.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			foreach(object o in this)
				array.SetValue(o, index++);
		}
		public int Count
		{
			get
			{
				return m_root.count - 1;
			}
		}
		public IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}
 		private class Enumerator : IEnumerator
		{
			private CTree m_tree = null;
			private CTreeNode m_node = null;
			public Enumerator(CTree tree)
			{
				m_tree = tree;
				Reset();
			}
			public void Reset()
			{
				m_node = m_tree.root;
			}
			public object Current
			{
				get
				{
					return m_node.data;
				}
			}
			/// <summary>
			/// Takes one pre-order step: go to the first child, otherwise to the next sibling,
			/// otherwise climb parents until one has a next sibling, stopping at a node with no
			/// parent. The first call moves from the root to its first child, so the root's own
			/// data is never yielded.
			/// </summary>
			public bool MoveNext()
			{
				if(m_node == null)
					return false;
				if(m_node.child != null)
				{
					m_node = m_node.child;
					return true;
				}
				if(m_node.next != null)
				{
					m_node = m_node.next;
					return true;
				}
				while(m_node.parent != null)
				{
					m_node = m_node.parent;
					if(m_node.next != null)
					{
						m_node = m_node.next;
						return true;
					}
				}
				return false;
			}
		}
	}
}
