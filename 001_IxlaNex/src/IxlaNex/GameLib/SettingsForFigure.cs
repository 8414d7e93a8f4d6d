/*
 * Holds one figure's playback and behaviour settings, stores them as a Figure XML element, and
 * builds an editable tree of them. Save writes the flags as attributes and then lets the three
 * event objects write themselves; Read takes the same attributes back, each one optional, and
 * passes the node to the events. GenerateNode gives each setting a child whose Tag is a
 * NodeAction: flags that are on offer only a delete that clears them, flags that are off offer
 * only an add that sets them, and the caption and interval nodes open dialogs instead.
 */
using IxlaNex.GameLib.Events;
using IxlaNex.Win32;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace IxlaNex.GameLib
{
    public class SettingsForFigure
	{
		public string Figure;
		public string Caption;
		public bool LoadOnStart;
		public bool Repeat;
		public bool Interval;
		public int StartFrame;
		public int Length;
		public bool Mobile;
		public bool Gravity;
		public bool NoHoldingKey;

		public EventGoto OnEnd = new EventGoto("OnEnd");
		public EventKey OnKey = new EventKey("OnKey");
		public EventNotKey OnNotKey = new EventNotKey("OnNotKey");

		public SettingsForFigure(StickmanDocument stickmanDoc, string figure)
		{
			Figure = figure; 
			Caption = figure; 
		}
		
		/// <summary>
		/// Used before Read: fields start at false, zero and null, and any attribute missing from
		/// the node keeps that default.
		/// </summary>
		public SettingsForFigure()
		{
		}


        /// <summary>
        /// Invariant culture keeps the numbers identical on save and load whatever the user's
        /// locale.
        /// </summary>
        static CultureInfo c = CultureInfo.InvariantCulture;

		/// <summary>
		/// MemberwiseClone is shallow, so the copy shares the OnEnd, OnKey and OnNotKey objects
		/// with the original, and an event edited through either changes both; only the value
		/// fields and string references are separate.
		/// </summary>
		public SettingsForFigure Copy()
		{ 
			SettingsForFigure sff = this.MemberwiseClone() as SettingsForFigure;
			
			return sff;
		}
		
		
		public void Save(XmlWriter w)
		{ 
			// All attributes go out before the events, because XmlWriter rejects an attribute once
			// element content has started.
			w.WriteStartElement("Figure");
			w.WriteAttributeString("Name", Figure);
			w.WriteAttributeString("Caption", this.Caption);
			w.WriteAttributeString("LoadOnStart", this.LoadOnStart.ToString(c));
			w.WriteAttributeString("Repeat", this.Repeat.ToString(c));
			w.WriteAttributeString("Interval", this.Interval.ToString());
			w.WriteAttributeString("StartFrame", this.StartFrame.ToString(c));
			w.WriteAttributeString("Length", this.Length.ToString(c));
			w.WriteAttributeString("Mobile", this.Mobile.ToString(c));
			w.WriteAttributeString("Gravity", this.Gravity.ToString(c));
			w.WriteAttributeString("NoHoldingKey", this.NoHoldingKey.ToString(c));
			
			OnEnd.Write(w);
			OnKey.Write(w);
			OnNotKey.Write(w);
			
			w.WriteEndElement();
		}
		
		/// <summary>
		/// Each attribute is applied only when present, so missing ones keep their current values.
		/// bool.Parse and int.Parse throw FormatException on malformed text, and any fields already
		/// read stay changed.
		/// </summary>
		public void Read(XmlNode node)
		{ 
			if (node.Attributes["Name"] != null)
				this.Figure = node.Attributes["Name"].Value;
				
			if (node.Attributes["Caption"] != null)
				this.Caption = node.Attributes["Caption"].Value;
			
			if (node.Attributes["LoadOnStart"] != null)
				this.LoadOnStart = bool.Parse(node.Attributes["LoadOnStart"].Value);
			
			if (node.Attributes["Repeat"] != null)
				this.Repeat = bool.Parse(node.Attributes["Repeat"].Value);
			
			if (node.Attributes["Interval"] != null)
				this.Interval = bool.Parse(node.Attributes["Interval"].Value);
			
			if (node.Attributes["StartFrame"] != null)
				this.StartFrame = int.Parse(node.Attributes["StartFrame"].Value, c);
			
			if (node.Attributes["Length"] != null)
				this.Length = int.Parse(node.Attributes["Length"].Value, c);
			
			if (node.Attributes["Mobile"] != null)
				this.Mobile = bool.Parse(node.Attributes["Mobile"].Value);
			
			if (node.Attributes["Gravity"] != null)
				this.Gravity = bool.Parse(node.Attributes["Gravity"].Value);			
			
			if (node.Attributes["NoHoldingKey"] != null)
				this.NoHoldingKey = bool.Parse(node.Attributes["NoHoldingKey"].Value);			

			OnEnd.Read(node);
			OnKey.Read(node);
			OnNotKey.Read(node);
			
			foreach (XmlNode n in node.ChildNodes)
				if (n.Name == "Collision")
				{ 
					Collision col = new Collision();
					col.Read(n);
				}
		}
		
		
		/// <summary>
		/// Builds a detached subtree labelled by Caption. Each child's text shows the value at
		/// build time, and the flag delegates change only the field, so the labels stay as they are
		/// until the tree is rebuilt.
		/// </summary>
		public TreeNode GenerateNode(IStickman app)
		{ 
			StickmanDocument m_stickmanDocument = app.StickmanDocument;
			
			TreeNode figureNode;
			TreeNode captionNode;
			TreeNode loadOnStartNode;
			TreeNode noLoadOnStartNode;
			TreeNode mobileNode;
			TreeNode noMobileNode;
			TreeNode gravityNode;
			TreeNode noGravityNode;
			TreeNode noHoldingKeyNode;
			TreeNode noNoHoldingKeyNode;
			TreeNode repeatNode;
			TreeNode noRepeatNode;
			TreeNode intervalNode;
			TreeNode noIntervalNode;
			TreeNode n1;
			TreeNode n2;
			
			figureNode = new TreeNode(this.Caption);
			// This line has no Tag, so it offers neither add nor delete.
			figureNode.Nodes.Add(new TreeNode("Figure: " + this.Figure));
			
			captionNode = new TreeNode("Caption: " + this.Caption);
			NodeAction<SettingsForFigure> na_caption = new NodeAction<SettingsForFigure>() 
			{ 
				Data = this,
				AddAction = delegate (SettingsForFigure data) 
				{ 
					// A null result leaves the caption unchanged; otherwise the caption is set and
					// StickmanHelper refreshes everything so the new label shows.
					string s = InputBoxForm.InputBox("New Caption", "Change Caption", data.Caption);
					if (s != null)
					{ 
						data.Caption = s;
						StickmanHelper sh = new StickmanHelper(app, null);
						sh.RefreshEverything();
					}
				}
			};
			captionNode.Tag = na_caption;
			figureNode.Nodes.Add(captionNode);

			// Each flag below follows the same pattern: when set, its NodeAction has only
			// DeleteAction, which clears the flag, and when clear, only AddAction, which sets it.
			// IsAddEnabled and IsDeleteEnabled therefore report exactly one available command.
			if (LoadOnStart)
			{
				loadOnStartNode = new TreeNode("Load On Start: Yes");
				loadOnStartNode.Checked = true;
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					DeleteAction = delegate (SettingsForFigure data) 
					{ 
						data.LoadOnStart = false;
					}
				};
				loadOnStartNode.Tag = na;
				figureNode.Nodes.Add(loadOnStartNode);
			}
			else
			{ 
				noLoadOnStartNode = new TreeNode("Load On Start: No");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					AddAction = delegate (SettingsForFigure data) 
					{ 
						data.LoadOnStart = true;
					}
				};
				noLoadOnStartNode.Tag = na;
				figureNode.Nodes.Add(noLoadOnStartNode);
			}

			if (Mobile)
			{
				mobileNode = new TreeNode("Mobile: Yes");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					DeleteAction = delegate (SettingsForFigure data) 
					{ 
						data.Mobile = false;
					}
				};
				mobileNode.Tag = na;
				figureNode.Nodes.Add(mobileNode);
			}
			else
			{ 
				noMobileNode = new TreeNode("Mobile: No");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					AddAction = delegate (SettingsForFigure data) 
					{ 
						data.Mobile = true;
					}
				};
				noMobileNode.Tag = na;
				figureNode.Nodes.Add(noMobileNode);
			}
			
			if (Gravity)
			{
				gravityNode = new TreeNode("Gravity: Yes");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					DeleteAction = delegate (SettingsForFigure data) 
					{ 
						data.Gravity = false;
					}
				};
				gravityNode.Tag = na;
				figureNode.Nodes.Add(gravityNode);
			}
			else
			{ 
				noGravityNode = new TreeNode("Gravity: No");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					AddAction = delegate (SettingsForFigure data) 
					{ 
						data.Gravity = true;
					}
				};
				noGravityNode.Tag = na;
				figureNode.Nodes.Add(noGravityNode);
			}
			
			if (NoHoldingKey)
			{
				noHoldingKeyNode = new TreeNode("No Holding Key: Yes");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					DeleteAction = delegate (SettingsForFigure data) 
					{ 
						data.NoHoldingKey = false;
					}
				};
				noHoldingKeyNode.Tag = na;
				figureNode.Nodes.Add(noHoldingKeyNode);
			}
			else
			{ 
				noNoHoldingKeyNode = new TreeNode("No Holding Key: No");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					AddAction = delegate (SettingsForFigure data) 
					{ 
						data.NoHoldingKey = true;
					}
				};
				noNoHoldingKeyNode.Tag = na;
				figureNode.Nodes.Add(noNoHoldingKeyNode);
			}	
			
			if (Repeat)
			{
				repeatNode = new TreeNode("Repeat: Yes");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					DeleteAction = delegate (SettingsForFigure data) 
					{ 
						data.Repeat = false;
					}
				};
				repeatNode.Tag = na;
				figureNode.Nodes.Add(repeatNode);
			}
			else
			{ 
				noRepeatNode = new TreeNode("Repeat: No");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					AddAction = delegate (SettingsForFigure data) 
					{ 
						data.Repeat = true;
					}
				};
				noRepeatNode.Tag = na;
				figureNode.Nodes.Add(noRepeatNode);
			}			

			// Without an interval only adding is offered; with one, add edits it through the same
			// dialog and delete switches it off.
			if (!Interval)
			{
				noIntervalNode = new TreeNode("Interval: No");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					AddAction = AddInterval
				};
				noIntervalNode.Tag = na;
				figureNode.Nodes.Add(noIntervalNode);
			}
			else
			{
				intervalNode = new TreeNode("Interval: Yes");
				NodeAction<SettingsForFigure> na = new NodeAction<SettingsForFigure>() 
				{ 
					Data = this,
					AddAction = AddInterval,
					DeleteAction = DeleteInterval
				};
				
				n1 = new TreeNode("Start: " + this.StartFrame.ToString());
				// The end is derived: StartFrame 10 and Length 5 show "End: 15".
				n2 = new TreeNode("End: " + (StartFrame + Length).ToString());
				
				intervalNode.Nodes.Add(n1);
				intervalNode.Nodes.Add(n2);
				
				// One NodeAction is shared by the interval node and its Start and End children, so
				// selecting any of the three offers the same edit and delete.
				intervalNode.Tag = na;
				n1.Tag = na;
				n2.Tag = na;
				
				figureNode.Nodes.Add(intervalNode);
			}
			
			// Event subtrees come last, in the order OnEnd, OnKey, OnNotKey, each built with this
			// settings object.
			figureNode.Nodes.Add(this.OnEnd.GenerateNode(app, this));
			figureNode.Nodes.Add(this.OnKey.GenerateNode(app, this));
			
			figureNode.Nodes.Add(this.OnNotKey.GenerateNode(app, this));
			
			return figureNode;
		}
		
		/// <summary>
		/// The dialog works in start and end frames while the settings keep a length, so start 10
		/// and end 25 store Length 15. Anything but OK returns early and leaves every field,
		/// Interval included, untouched; OK also turns Interval on, whether or not it was already
		/// on.
		/// </summary>
		static void AddInterval(SettingsForFigure data)
		{
			IntervalForm f = new IntervalForm();
			f.StartFrame = data.StartFrame;
			f.EndFrame = data.StartFrame + data.Length;
			
			if (f.ShowDialog() != DialogResult.OK)
				return;
				
			data.StartFrame = f.StartFrame;
			data.Length = f.EndFrame - f.StartFrame;
			data.Interval = true;
		}
		
		/// <summary>
		/// StartFrame and Length are kept, so a later AddInterval opens the dialog on the old
		/// range.
		/// </summary>
		static void DeleteInterval(SettingsForFigure data)
		{
			data.Interval = false;
		}
	}
}
