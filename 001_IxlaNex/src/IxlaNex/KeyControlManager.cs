using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.IO;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Contains a list of all KeyControlPoint points.
	/// </summary>
	public class KeyControlManager : IStreamSave
	{	
		/// <summary>
		/// The key is "path::key". A path that itself contains "::" can match prefixes in GetPoses.
		/// </summary>
		Hashtable m_keys = new Hashtable();

		#region Editing
		public void Clear()
		{ 
			m_keys.Clear();
		}

		public void Add(string path, string key, ControlPointPose pose)
		{
			string mapKey = path + "::" + key;
			// Hashtable.Add throws if the same path and key are already present.
			m_keys.Add(mapKey, pose);
		}

		public void Remove(string path, string key)
		{
			string mapKey = path + "::" + key;
			m_keys.Remove(mapKey);
		}
		#endregion Editing

		#region Retrieval
		public ControlPointPose GetPose(string path, string key)
		{
			string mapKey = path + "::" + key;
			// Returns null if no pose is stored for this path and key.
			return (ControlPointPose)m_keys[mapKey];
		}

		public ControlPointPose[] GetPoses(string path)
		{
			ArrayList poses = new ArrayList();
			// Hashtable has no fixed order, so the result comes back in no guaranteed order.
			foreach (DictionaryEntry entry in m_keys)
			{
				if (((string)entry.Key).StartsWith(path + "::"))
				{
					poses.Add(entry.Value);
				}
			}

			ControlPointPose[] ret = new ControlPointPose[poses.Count];
			poses.CopyTo(ret, 0);
			return ret;
		}

		public ControlPointPose[] GetPoses()
		{
			ArrayList poses = new ArrayList();
			foreach (DictionaryEntry entry in m_keys)
			{
				poses.Add(entry.Value);
			}

			ControlPointPose[] ret = new ControlPointPose[poses.Count];
			poses.CopyTo(ret, 0);
			return ret;
		}
		#endregion Retrieval

		public KeyControlManager Copy()
		{ 
			KeyControlManager ret = new KeyControlManager();
			foreach (DictionaryEntry entry in m_keys)
			{ 
				ret.m_keys.Add((string)entry.Key, ((ControlPointPose)entry.Value).Copy());
			}
			return ret;
		}

		public void Read(object sender, BinaryReader r)
		{
			int n = r.ReadInt32();
			// The format is a count followed by (map key, pose) pairs, the same layout Save
			// writes. Entries are added to the existing ones, so a duplicate key throws.
			for (int i = 0; i <= n - 1; i++)
			{ 
				string mapKey = r.ReadString();
				// The key starts as null and is replaced by pose.Read from the stream.
				ControlPointPose pose = new ControlPointPose(null);
				pose.Read(sender, r);
				m_keys.Add(mapKey, pose);
			}
		}

		public void Save(object sender, BinaryWriter w)
		{
			w.Write(m_keys.Count);
			foreach (DictionaryEntry entry in m_keys)
			{ 
				w.Write((string)entry.Key);
				((ControlPointPose)entry.Value).Save(sender, w);
			}
		}

		#region ControlPointPose
		//! Describes a list of named control points.
		public class ControlPointPose : IStreamSave
		{
			/// <summary>
			/// The points are sorted by name, so names and positions come back in matching order.
			/// </summary>
			private SortedList m_points = new SortedList();

			private string m_key;
			//! Calculates the row of the key on a US keyboard. Only used for visual purposes.
			public int Row
			{ 
				get
				{ 
					// IndexOf with a string argument also matches substrings and the empty string,
					// and a null key throws.
					if ("QWERTYUIOP".IndexOf(m_key) != -1)
					{ 
						return 0;
					}
					else if ("ASDFGHJKL".IndexOf(m_key) != -1)
					{ 
						return 1;
					}
					else if ("ZXCVBNM".IndexOf(m_key) != -1)
					{ 
						return 2;
					}
					return 0;
				}
			}
			//! Calculates the column of the key on a US keyboard. Only used for visual purposes.
			public int Column
			{ 
				get
				{ 
					if ("QWERTYUIOP".IndexOf(m_key) != -1)
					{ 
						return "QWERTYUIOP".IndexOf(m_key);
					}
					else if ("ASDFGHJKL".IndexOf(m_key) != -1)
					{ 
						return "ASDFGHJKL".IndexOf(m_key);
					}
					else if ("ZXCVBNM".IndexOf(m_key) != -1)
					{ 
						return "ZXCVBNM".IndexOf(m_key);
					}
					return 0;
				}
			}
			//! Key mapped to this pose.
			public string Key
			{ 
				get
				{ 
					return m_key;
				}
				set
				{ 
					m_key = value;
				}
			}

			public ControlPointPose(string key)
			{
				m_key = key;
			}

			//! Returns an array of all point names in this pose.
			public string[] GetPointNames()
			{ 
				ArrayList ret = new ArrayList();
				foreach (DictionaryEntry entry in m_points)
				{
					string name = (string)entry.Key;
					ret.Add(name);
				}
				
				string[] copy = new string[ret.Count];
				ret.CopyTo(copy, 0);
				return copy;
			}

			//! Retreives all positions of the control points in this pose.
			public PointF[] GetPositions()
			{ 
				ArrayList ret = new ArrayList();
				foreach (DictionaryEntry entry in m_points)
				{
					PointF pos = (PointF)entry.Value;
					ret.Add(pos);
				}
				PointF[] copy = new PointF[ret.Count];
				ret.CopyTo(copy, 0);
				return copy;
			}

			//! Removes all points from this pose.
			public void Clear()
			{ 
				m_points.Clear();
			}

			//! Adds a point pose.
			public void AddPoint(string name, PointF pos)
			{ 
				// A duplicate name throws.
				m_points.Add(name, pos);
			}

			//! Sets the values of all control points with the same name in doc to the values of this pose.
			//! Missing points will not be changed.
			public void SetPose(QuarinoDocument doc)
			{ 
				foreach (DictionaryEntry entry in m_points)
				{
					string name = (string)entry.Key;
					IVariable var = doc.Calculator.Variable(name);
					if (var != null && var is PointElement)
					{ 
						PointElement pvar = (PointElement)var;
						// Only points that exist and are PointElements are changed. Names that are
						// missing or of another type are skipped.
						pvar.Pos = (PointF)entry.Value;
					}
				}
			}

			public ControlPointPose Copy()
			{ 
				ControlPointPose ret = new ControlPointPose(m_key);
				foreach (DictionaryEntry entry in m_points)
				{ 
					ret.AddPoint((string)entry.Key, (PointF)entry.Value);
				}
				return ret;
			}

			public void Read(object sender, BinaryReader r)
			{
				m_key = r.ReadString();
				int n = r.ReadInt32();
				for (int i = 0; i <= n - 1; i++)
				{ 
					string name = r.ReadString();
					// X is read before Y because C# evaluates arguments left to right, which
					// matches Save.
					PointF pos = new PointF(r.ReadSingle(), r.ReadSingle());
					m_points.Add(name, pos);
				}
			}

			public void Save(object sender, BinaryWriter w)
			{
				w.Write(m_key);
				w.Write(m_points.Count);
				foreach (DictionaryEntry entry in m_points)
				{
					w.Write((string)entry.Key);
					PointF pos = (PointF)entry.Value;
					w.Write(pos.X);
					w.Write(pos.Y);
				}
			}
		}
		#endregion ControlPointPose
	}
}
