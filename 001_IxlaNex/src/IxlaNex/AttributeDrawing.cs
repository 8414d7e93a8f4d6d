/*
 * Indexes the items of each group's shown attribute by container name, then draws one container's
 * items in ascending Zorder. All grouping and sorting happens once in the constructor, so items
 * added to the groups later are not picked up. The class is its own comparer for that sort.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace IxlaNex
{
	public class AttributeDrawing : IComparer
	{
		/// <summary>
		/// Maps a container name to an ArrayList of the items drawn into it, sorted by Zorder once
		/// construction finishes.
		/// </summary>
		private Hashtable m_containers = new Hashtable();

		public AttributeDrawing( AttributeGroupCollection attributeGroups )
		{
			AttributeGroup[] groups = attributeGroups.GetAttributeGroups();
			foreach( AttributeGroup group in groups )
			{
				int showIndex = group.ShowIndex;
				int i = 0;
				AttributeGroup.Attribute[] attributes = group.GetAttributes();
				foreach( AttributeGroup.Attribute attribute in attributes )
				{
					// Only the attribute at ShowIndex contributes; a ShowIndex of -1 or one past
					// the end adds nothing for that group.
					if( i == showIndex )
					{
						AttributeGroup.Attribute.Item[] items = attribute.GetItems();
						foreach( AttributeGroup.Attribute.Item item in items )
						{
							if( ! m_containers.Contains( item.Container ) )
							{
								ArrayList list = new ArrayList();
								m_containers.Add( item.Container, list );
							}
							ArrayList containerList = (ArrayList)m_containers[ item.Container ];
							containerList.Add( item );
						}
					}
					i++;
				}
			}
			//Sort on zOrder
			foreach( DictionaryEntry entry in m_containers )
			{
				ArrayList list = (ArrayList)entry.Value;
				// ArrayList.Sort is not stable, so items with equal Zorder may not keep the order
				// in which they were collected.
				list.Sort( this );
			}
		}
		#region IComparer Members

		public int Compare( object x, object y )
		{
			if( x is AttributeGroup.Attribute.Item && y is AttributeGroup.Attribute.Item )
			{
				AttributeGroup.Attribute.Item x2 = x as AttributeGroup.Attribute.Item;
				AttributeGroup.Attribute.Item y2 = y as AttributeGroup.Attribute.Item;
				float xOrder = x2.Zorder;
				float yOrder = y2.Zorder;

				if( xOrder < yOrder )
					return -1;
				else if( xOrder > yOrder )
					return 1;
				else
					return 0;
			}
			// Anything that is not an Item compares as equal.
			return 0;
		}
		/// <summary>
		/// Draws the container's items in Zorder order, invoking drawEmpty before the first item with
		/// positive Zorder, or once after all items when none is positive.
		/// </summary>
		public void Draw( object sender, string containerName, IGraphics g, MatrixDrawOperation.DrawEmptyEventHandler drawEmpty, MatrixDrawOperation.DrawEmptyEventArgs evt )
		{
			ArrayList items = (ArrayList)m_containers[ containerName ];
			bool containedPositive = false;
			// An unknown container name leaves items null, so only drawEmpty runs, once. Example:
			// items with Zorders -1, 0 and 2 draw as -1, then 0, then drawEmpty, then 2, because
			// zero does not count as positive.
			if( items != null )
				foreach( AttributeGroup.Attribute.Item item in items )
				{
					if( item.Zorder > 0 && ! containedPositive )
					{
						if( drawEmpty != null ) drawEmpty.Invoke( sender, evt );
						containedPositive = true;
					}
					item.Part.Draw( g, true );
				}
			if( ! containedPositive && drawEmpty != null ) drawEmpty.Invoke( sender, evt );
		}
		#endregion
	}
}
