/*
 * Builds new stick figures from parts of the figures stored in a StickmanDocument. The constructor
 * scans the document once and records which figures can supply a head and which can supply a skin
 * color. MixFigure copies a body figure and writes the chosen head and skin color into that copy.
 */
using System;
using System.Collections;
using IxlaNex;
using Quarino.Wizard;

namespace Quarino
{
	/// <summary>
	/// Mixes stick man figures.
	/// </summary>
	public class FigureMixer
	{
		private StickmanDocument m_stickmanDocument;
		private HeadTranslater m_headTranslater = new HeadTranslater();
		private SkinColorTranslater m_skinColorTranslater = new SkinColorTranslater();

		private ArrayList m_headList = new ArrayList();
		private ArrayList m_skinColorList = new ArrayList();

		public FigureMixer(StickmanDocument stickmanDocument)
		{
			m_stickmanDocument = stickmanDocument;
			string [] figureArray = stickmanDocument.GetFigures();
			foreach(string figureName in figureArray)
			{
				// Skips figures whose names begin with mixed_, so earlier mix results are never
				// offered as head or skin sources.
				if (!figureName.StartsWith("mixed_"))
				{
					QuarinoDocument figureDoc = stickmanDocument.GetFigure(figureName);
					if (m_headTranslater.CanTranslate(figureDoc))
						m_headList.Add(figureName);
					if (m_skinColorTranslater.CanTranslate(figureDoc))
						m_skinColorList.Add(figureName);
				}
			}
		}

		public string [] HeadList
		{
			get
			{
				// Returns a new array each time, so changes a caller makes do not reach the stored
				// list.
				string [] headList = new string[m_headList.Count];
				m_headList.CopyTo(headList, 0);
				return headList;
			}
		}

		public string [] SkinColorList
		{
			get
			{
				string [] skinColorList = new string[m_skinColorList.Count];
				m_skinColorList.CopyTo(skinColorList, 0);
				return skinColorList;
			}
		}

		public bool CanMixFigures
		{
			get
			{
				// Needs at least two head figures, so with one or none this is false.
				if (m_headList.Count > 1)
					return true;
				else
					return false;
			}
		}

		public QuarinoDocument MixFigure(string bodyFigure, string headFigure, string skinColorFigure)
		{
			QuarinoDocument bodyDoc = m_stickmanDocument.GetFigure(bodyFigure);
			QuarinoDocument headDoc = m_stickmanDocument.GetFigure(headFigure);
			QuarinoDocument skinColorDoc = m_stickmanDocument.GetFigure(skinColorFigure);
			QuarinoDocument mixedDoc = bodyDoc.Copy();
			m_headTranslater.Translate(headDoc, mixedDoc);
			// Skin color is applied only if the copy still accepts it after taking the new head.
			// Otherwise the body's own colors stay.
			if (m_skinColorTranslater.CanTranslate(mixedDoc))
				m_skinColorTranslater.Translate(skinColorDoc, mixedDoc);
			return mixedDoc;
		}
	}
}
