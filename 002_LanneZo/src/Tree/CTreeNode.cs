/*
 * Defines the abstract tree node: a data payload plus navigation, insertion, cut, copy, delete and
 * move operations that concrete nodes implement. The insert and add members come in pairs, one
 * wrapping a data object in a new node and returning it, the other attaching an existing node. A
 * node serializes its data along with a version number.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Tree
{
	[Serializable()]
	public abstract class CTreeNode : ISerializable
	{
		public object data
		{
			get { return m_data; }
			set { m_data = value; }
		}
		protected object m_data = null;

		public abstract CTree tree { get; }
		public abstract CTreeNode root { get; }
		public abstract CTreeNode top { get; }
		public abstract CTreeNode parent { get; }
		public abstract CTreeNode previous { get; }
		public abstract CTreeNode next { get; }
		public abstract CTreeNode child { get; }
		public abstract CTreeNode first { get; }
		public abstract CTreeNode last { get; }

		public abstract bool isRoot { get; }
		public abstract bool isTop { get; }
		public abstract bool hasParent { get; }
		public abstract bool hasPrevious { get; }
		public abstract bool hasNext { get; }
		public abstract bool hasChild { get; }
		public abstract bool isFirst { get; }
		public abstract bool isLast { get; }

		public abstract CTreeNode InsertPrevious(object o);
		public abstract CTreeNode InsertNext(object o);
		public abstract CTreeNode InsertChild(object o);
		public abstract CTreeNode Add(object o);
		public abstract CTreeNode AddChild(object o);

		public abstract void InsertPrevious(CTreeNode node);
		public abstract void InsertNext(CTreeNode node);
		public abstract void InsertChild(CTreeNode node);
		public abstract void Add(CTreeNode node);
		public abstract void AddChild(CTreeNode node);

		public abstract CTreeNode Cut();
		public abstract CTreeNode Copy();
		public abstract CTreeNode Delete();

		public abstract bool canMoveToParent { get; }
		public abstract bool canMoveToPrevious { get; }
		public abstract bool canMoveToNext { get; }
		public abstract bool canMoveToChild { get; }
		public abstract bool canMoveToFirst { get; }
		public abstract bool canMoveToLast { get; }
		public abstract void MoveToParent();
		public abstract void MoveToPrevious();
		public abstract void MoveToNext();
		public abstract void MoveToChild();
		public abstract void MoveToFirst();
		public abstract void MoveToLast();

		/// <summary>
		/// Both counts are left to subclasses; CTree.Count reports the root's count minus one.
		/// </summary>
		public abstract int count { get; }
		public abstract int DirectChildCount { get; }

		protected CTreeNode(object o)
		{
			m_data = o;
		}
		/// <summary>
		/// Only the data is taken from o; this constructor takes none of o's links.
		/// </summary>
		protected CTreeNode(CTreeNode o)
		{
			m_data = o.m_data;
		}
		/// <summary>
		/// Requires non-null data, since the text is the data's own ToString.
		/// </summary>
		public override string ToString()
		{
			return data.ToString();
		}
		/// <summary>
		/// Writes version 1 and the data; a SerializationException is shown in a message box and
		/// not rethrown.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("TreeNodeVersion", 1);
				info.AddValue("Data", m_data);
			}
			catch(SerializationException e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		public CTreeNode(SerializationInfo info, StreamingContext context)
		{
			try
			{
				// On any error the message is shown and the load fails.
				int iVersion = info.GetInt32("TreeNodeVersion");
				m_data = info.GetValue("Data", typeof(object));
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				throw;
			}
		}
	}
}
