using System;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Identifies the names of certain shared points on documents and
	/// helps manipulate the document for use in a character.  This class is
	/// used by the CharacterBuilder so that various body parts can be correctly
	/// attached to a central torso.
	/// </summary>
	public class CharacterPoints
	{
		string m_leftHandPoint;
		string m_rightHandPoint;
		string m_neckPoint;
		string m_leftBackPoint;
		string m_rightBackPoint;
		string m_backPoint;
		string m_leftShoulderPoint;
		string m_rightShoulderPoint;
		
		/// <summary>
		/// The left hand point, should one exist in the figure document.
		/// </summary>
		public string LeftHandPoint
		{
			get
			{
				return m_leftHandPoint;
			}
		}
		
		/// <summary>
		/// The right hand point, should one exist in the figure document.
		/// </summary>
		public string RightHandPoint
		{
			get
			{
				return m_rightHandPoint;
			}
		}
		
		/// <summary>
		/// The neck point, should one exist in the figure document.
		/// </summary>
		public string NeckPoint
		{
			get
			{
				return m_neckPoint;
			}
		}
		
		/// <summary>
		/// The left back point, or if one doesn't exist, the
		/// 'back' point.
		/// </summary>
		public string LeftBackPoint
		{
			get
			{
				if (m_leftBackPoint != null)
				{
					return m_leftBackPoint;
				}
				return m_backPoint;
			}
		}
		
		/// <summary>
		/// The right back point, or if one doesn't exist, the
		/// 'back' point.
		/// </summary>
		public string RightBackPoint
		{
			get
			{
				if (m_rightBackPoint != null)
				{
					return m_rightBackPoint;
				}
				return m_backPoint;
			}
		}
		
		/// <summary>
		/// The left shoulder point, or if one doesn't exist, the
		/// 'neck' point.
		/// </summary>
		public string LeftShoulderPoint
		{
			get
			{
				if (m_leftShoulderPoint != null)
				{
					return m_leftShoulderPoint;
				}
				return m_neckPoint;
			}
		}
		
		/// <summary>
		/// The right shoulder point, or if one doesn't exist, the
		/// 'neck' point.
		/// </summary>
		public string RightShoulderPoint
		{
			get
			{
				if (m_rightShoulderPoint != null)
				{
					return m_rightShoulderPoint;
				}
				return m_neckPoint;
			}
		}
		
		/// <summary>
		/// Creates a new CharacterPoints instance that analyzes the
		/// passed in document.
		/// </summary>
		/// <param name="doc">The document to analyze.</param>
		public CharacterPoints(QuarinoDocument doc)
		{
			// Names are compared in lower case after the base name is taken, so case and whatever
			// GetBaseName removes do not matter. When several variables match, the last one wins.
			IVariable[] vars = doc.Calculator.GetVariables();
			foreach (IVariable var in vars)
			{
				string name = var.Name.ToLower();
				if (IsName(name, "lefthandpoint", doc))
				{
					m_leftHandPoint = var.Name;
				}
				else if (IsName(name, "righthandpoint", doc))
				{
					m_rightHandPoint = var.Name;
				}
				else if (IsName(name, "leftshoulderpoint", doc))
				{
					m_leftShoulderPoint = var.Name;
				}
				else if (IsName(name, "rightshoulderpoint", doc))
				{
					m_rightShoulderPoint = var.Name;
				}
				else if (IsName(name, "neckpoint", doc))
				{
					m_neckPoint = var.Name;
				}
				else if (IsName(name, "backpoint", doc))
				{
					m_backPoint = var.Name;
				}
				else if (IsName(name, "leftbackpoint", doc))
				{
					m_leftBackPoint = var.Name;
				}
				else if (IsName(name, "rightbackpoint", doc))
				{
					m_rightBackPoint = var.Name;
				}
			}
		}
		
		static bool IsName(string name, string searchFor, QuarinoDocument doc)
		{
			if (Utils.GetBaseName(name) == searchFor)
			{
				return true;
			}
			return false;
		}
	}
}
