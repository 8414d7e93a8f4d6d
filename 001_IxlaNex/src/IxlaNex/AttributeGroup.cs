/*
 * Models a three-level tree: a named group holds attributes, an attribute holds items, and each
 * item places a part document into a named container at a Zorder. ShowIndex picks the group's
 * active attribute, and -1 means none. Save and Read walk the tree in the same order: name,
 * ShowIndex and attribute count; then an item count for each attribute; then container, Zorder and
 * the part's own data for each item.
 */
using System;
using System.Collections;
using System.IO;

namespace IxlaNex
{
	public class AttributeGroup : IStreamSave
	{
		private string m_name;
		public string Name
		{
			get{ return m_name; }
			set{ m_name = value; }
		}
		public class Attribute : IStreamSave
		{
			public class Item : IStreamSave
			{
				private string m_container;
				private float m_zorder;
				private QuarinoDocument m_part;

				public string Container
				{
					get{ return m_container; }
					set{ m_container = value; }
				}
				public float Zorder
				{
					get{ return m_zorder; }
					set{ m_zorder = value; }
				}
				public QuarinoDocument Part
				{
					get{ return m_part; }
					set{ m_part = value; }
				}

				/// <summary>
				/// Container and Zorder are copied. Part is assigned directly with no copy of its
				/// own, while Attribute.Copy and AttributeGroup.Copy rebuild every item and
				/// attribute.
				/// </summary>
				public Item Copy()
				{
					Item item = new Item();
					item.m_container = m_container;
					item.m_zorder = m_zorder;
					item.m_part = m_part;
					return item;
				}
				#region IStreamSave Members

				/// <summary>
				/// Container must not be null, because BinaryWriter.Write(string) rejects null. The
				/// field order here must match Read.
				/// </summary>
				public void Save( object sender, BinaryWriter w )
				{
					w.Write( m_container );
					w.Write( m_zorder );
					m_part.Save( w );
				}

				/// <summary>
				/// The sender must be an QuarinoDocument, which supplies the time server and
				/// control for the new part.
				/// </summary>
				public void Read( object sender, BinaryReader r )
				{
					m_container = r.ReadString();
					m_zorder = r.ReadSingle();					
					// A sender of any other type makes this cast throw InvalidCastException before
					// the part is built.
					QuarinoDocument doc = (QuarinoDocument)sender;
					m_part = new QuarinoDocument( doc.TimeServer, doc.Control, null );
					m_part.Read( r );
				}
				#endregion
			}
			private ArrayList m_items = new ArrayList();
			public void AddItem( Item item )
			{
				m_items.Add( item );
			}
			public void RemoveItem( Item item )
			{
				m_items.Remove( item );
			}
			public Item[] GetItems()
			{
				Item[] items = new Item[ m_items.Count ];
				m_items.CopyTo( items, 0 );
				return items;
			}
			public Attribute Copy()
			{
				Attribute att = new Attribute();
				foreach( Item item in m_items )
					att.m_items.Add( item.Copy() );
				return att;
			}
			#region IStreamSave Members

			public void Save( object sender, BinaryWriter w )
			{
				w.Write( m_items.Count );
				foreach( Item item in m_items )
				{
					item.Save( sender, w );
				}
			}

			/// <summary>
			/// Appends to the existing items rather than clearing them, so it relies on a freshly
			/// constructed Attribute, as AttributeGroup.Read supplies.
			/// </summary>
			public void Read( object sender, BinaryReader r )
			{
				int count = r.ReadInt32();
				for( int i = 0; i < count; i++ )
				{
					Item item = new Item();
					item.Read( sender, r );
					m_items.Add( item );
				}
			}
			#endregion
		}
		public void AddAttribute( Attribute attribute )
		{
			m_attributes.Add( attribute );
		}
		/// <summary>
		/// Clears ShowIndex when the shown attribute is removed; indices of later attributes shift
		/// down and ShowIndex follows them.
		/// </summary>
		public void RemoveAttribute( Attribute attribute )
		{
			int index = m_attributes.IndexOf( attribute );
			// An attribute that is not in the list gives index -1. That matches only an unset
			// ShowIndex, which then stays -1, and Remove does nothing.
			if( index == m_showIndex ) m_showIndex = -1;
			else if( index >= 0 && index < m_showIndex ) m_showIndex--;
			m_attributes.Remove( attribute );
		}
		public Attribute[] GetAttributes()
		{
			Attribute[] att = new Attribute[ m_attributes.Count ];
			m_attributes.CopyTo( att, 0 );
			return att;
		}
		/// <summary>
		/// The value is not range-checked; it is stored and saved as given, and -1 means no
		/// attribute is shown.
		/// </summary>
		private int m_showIndex = -1;
		public int ShowIndex
		{
			get{ return m_showIndex; }
			set{ m_showIndex = value; }
		}
		private ArrayList m_attributes = new ArrayList();

		public AttributeGroup Copy()
		{
			AttributeGroup ag = new AttributeGroup();
			ag.m_name = m_name;
			ag.m_showIndex = m_showIndex;
			foreach( Attribute attribute in m_attributes )
				ag.m_attributes.Add( attribute.Copy() );
			return ag;
		}
		public int Count { get{ return m_attributes.Count; } }
		#region IStreamSave Members

		public void Save( object sender, BinaryWriter w )
		{
			w.Write( m_name );
			w.Write( m_showIndex );
			w.Write( m_attributes.Count );
			foreach( Attribute attribute in m_attributes )
			{
				attribute.Save( sender, w );
			}
		}

		public void Read( object sender, BinaryReader r )
		{
			QuarinoDocument doc = (QuarinoDocument)sender;
			// Clearing first makes reading into an existing group replace its attributes instead
			// of appending to them.
			m_attributes.Clear();
			m_name = r.ReadString();
			m_showIndex = r.ReadInt32();
			int numberAttributes = r.ReadInt32();
			for( int i = 0; i < numberAttributes; i++ )
			{
				Attribute att = new Attribute();
				att.Read( sender, r );
				m_attributes.Add( att );
			}
		}
		#endregion
	}
}
