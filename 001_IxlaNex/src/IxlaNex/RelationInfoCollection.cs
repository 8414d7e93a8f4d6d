/*
 * Builds the timeline markers for one figure. Each parent connection gives a semi-transparent blue
 * marker of type 1 at its start time. Each draw-order move of that figure gives a gold marker of
 * type 2. Parent markers come first, and moves follow in graph order.
 */
namespace IxlaNex
{
	using System;
	using System.Drawing;
	
	public class RelationInfoCollection
	{
		public class RelationInfo
		{
			public Color InfoColor;
			public int Type;
			public int Frame;
		}


		System.Collections.ArrayList m_infoList = new System.Collections.ArrayList();

		public RelationInfoCollection(string figure, ParentGraph parentGraph, DrawOrderGraph drawOrderGraph)
		{
			ParentGraphNode node = parentGraph.GetNode(figure);
			foreach (ParentConnection parentConnection in node.Connections)
			{
				RelationInfoCollection.RelationInfo info = new RelationInfoCollection.RelationInfo();
				info.Frame = parentConnection.StartTime;
				// An alpha of 150 out of 255 keeps the marker partly see-through.
				info.InfoColor = Color.FromArgb(150, Color.LightSkyBlue);
				info.Type = 1;
				m_infoList.Add(info);
			}

			foreach (DrawOrderGraph.MoveOperation moveOperation in drawOrderGraph.MoveOperations)
			{
				if (moveOperation.Item == figure)
				{
					RelationInfoCollection.RelationInfo info = new RelationInfoCollection.RelationInfo();
					info.Frame = moveOperation.Time;
					info.InfoColor = Color.FromArgb(150, Color.Gold);
					info.Type = 2;
					m_infoList.Add(info);
				}
			}
		}
		public RelationInfoCollection.RelationInfo[] GetInfo()
		{
			// Returns a fresh array, so callers can't change the stored list.
			RelationInfoCollection.RelationInfo[] result = new RelationInfoCollection.RelationInfo[m_infoList.Count];
			m_infoList.CopyTo(result, 0);
			return result;
		}
	}
}
