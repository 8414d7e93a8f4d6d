/*
 * Keeps an ordered list of attribute groups and forwards copy and stream operations to each group.
 * Save writes the count followed by each group, and Read clears the list and rebuilds it from the
 * same layout.
 */
using System;
using System.Collections;
using System.IO;

namespace IxlaNex
{
	public class AttributeGroupCollection : IStreamSave, IxlaNex.ICompability
	{
		private ArrayList m_attributeGroups = new ArrayList();
		public AttributeGroupCollection()
		{
			
		}
		public void AddAttributeGroup( AttributeGroup group )
		{
			m_attributeGroups.Add( group );
		}
		public void RemoveAttributeGroup( AttributeGroup group )
		{
			m_attributeGroups.Remove( group );
		}
		public AttributeGroup[] GetAttributeGroups()
		{
			AttributeGroup[] groups = new AttributeGroup[ m_attributeGroups.Count ];
			m_attributeGroups.CopyTo( groups, 0 );
			return groups;
		}
		/// <summary>
		/// Makes a deep copy: each group is rebuilt through AttributeGroup.Copy, so editing the
		/// copy's groups leaves these untouched.
		/// </summary>
		public AttributeGroupCollection Copy()
		{
			AttributeGroupCollection agc = new AttributeGroupCollection();
			foreach( AttributeGroup ag in m_attributeGroups )
				agc.m_attributeGroups.Add( ag.Copy() );
			return agc;
		}
		#region IStreamSave Members

		public void Save( object sender, BinaryWriter w )
		{
			w.Write( m_attributeGroups.Count );
			foreach( AttributeGroup ag in m_attributeGroups )
			{
				ag.Save( sender, w );
			}
		}

		public void Read( object sender, BinaryReader r )
		{
			m_attributeGroups.Clear();
			int count = r.ReadInt32();
			for( int i = 0; i < count; i++ )
			{
				AttributeGroup ag = new AttributeGroup();
				ag.Read( sender, r );
				m_attributeGroups.Add( ag );
			}
		}
		#endregion
		#region ICompability Members

		public int Version
		{
			get
			{
				// The reported version depends only on whether the list is empty: 17 with no
				// groups, 20 once any group exists.
				if( m_attributeGroups.Count == 0 ) return 17;
				else return 20;
			}
		}
		public int Count
		{
			get
			{
				return m_attributeGroups.Count;
			}
		}
		#endregion
	}
}
