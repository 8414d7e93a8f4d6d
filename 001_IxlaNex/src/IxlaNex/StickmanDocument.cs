using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using IxlaNex.GameLib;

namespace IxlaNex
{
	/// <summary>
	/// The animation: its figures, their frame managers (placement, control points, switches,
	/// canvases), cameras, sound tracks, the parent and draw order graphs, the animation range and
	/// the game settings. It sets every figure to a frame, draws a frame and reads and writes the
	/// animation file.
	/// </summary>
	public class StickmanDocument
	{
		private const int FILE_VERSION = 1;
		private const string FILE_MAGIC = "StickmanDocument";

		private ArrayList m_items = new ArrayList();
		private Hashtable m_itemsByName = new Hashtable();
		// Key is the kind of manager (see Kind), value a SortedList of path to manager.
		private Hashtable m_frameManagers = new Hashtable();
		private SortedList m_soundTracks = new SortedList();
		private Hashtable m_soundListItems = new Hashtable();
		private ParentGraph m_parentGraph = new ParentGraph();
		private DrawOrderGraph m_drawOrderGraph;
		private AnimationInfo m_animationInfo = new AnimationInfo();
		private GameLogic m_gameLogic = new GameLogic();
		private QuarinoTimeServer m_timeServer = new QuarinoTimeServer();
		private SoundManager m_soundManager;
		private float m_frame = 0;

		public StickmanDocument()
		{
			SetDrawOrderGraph(new DrawOrderGraph());
		}

		/// <summary>
		/// Opens an animation file.
		/// </summary>
		public StickmanDocument(string filename, Control control) : this()
		{
			using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				Read(stream, control);
			}
		}

		private void SetDrawOrderGraph(DrawOrderGraph graph)
		{
			m_drawOrderGraph = graph;
			graph.DrawStickman += new DrawOrderGraph.DrawStickmanEventHandler(DrawOrderGraph_DrawStickman);
			graph.SelectStickman += new DrawOrderGraph.SelectStickmanEventHandler(DrawOrderGraph_SelectStickman);
			graph.DrawInfinityCanvas += new DrawOrderGraph.DrawInfinityCanvasEventHandler(DrawOrderGraph_DrawInfinityCanvas);
		}

		public ParentGraph ParentGraph { get { return m_parentGraph; } }
		public DrawOrderGraph DrawOrderGraph { get { return m_drawOrderGraph; } }
		public AnimationInfo AnimationInfo { get { return m_animationInfo; } }
		public GameLogic GameLogic { get { return m_gameLogic; } }
		public QuarinoTimeServer TimeServer { get { return m_timeServer; } }
		public Hashtable SoundListItems { get { return m_soundListItems; } }

		public SoundManager SoundManager
		{
			get
			{
				if (m_soundManager == null)
					m_soundManager = new SoundManager(this);
				return m_soundManager;
			}
		}

		#region Figures

		/// <summary>
		/// Registers the figure only; the graphs and frame managers are filled by the caller.
		/// </summary>
		public void AddStickmanListItem(StickmanListItem item)
		{
			m_items.Add(item);
			m_itemsByName[item.Name] = item;
		}

		public void RemoveFigure(string name)
		{
			StickmanListItem item = GetStickmanListItem(name);
			if (item == null)
				return;
			m_items.Remove(item);
			m_itemsByName.Remove(name);
		}

		public StickmanListItem GetStickmanListItem(string name)
		{
			return name == null ? null : (StickmanListItem)m_itemsByName[name];
		}

		public QuarinoDocument GetFigure(string name)
		{
			StickmanListItem item = GetStickmanListItem(name);
			return item == null ? null : item.Doc;
		}

		/// <summary>
		/// The figure names in the order they were added.
		/// </summary>
		public string[] GetFigures()
		{
			string[] names = new string[m_items.Count];
			for (int i = 0; i < names.Length; i++)
				names[i] = ((StickmanListItem)m_items[i]).Name;
			return names;
		}

		public QuarinoDocument CreateQuarinoDocument(Control control)
		{
			return new QuarinoDocument(m_timeServer, control, null);
		}

		/// <summary>
		/// Registers a figure with the list and both graphs.
		/// </summary>
		private void AddFigure(string name, string filename, QuarinoDocument doc)
		{
			doc.RunExpressions = true;
			AddStickmanListItem(new StickmanListItem(name, doc, filename));
			m_drawOrderGraph.AddStickman(name, doc);
			m_parentGraph.AddStickman(name, doc);
		}

		/// <summary>
		/// Removes the figure, its place in both graphs and every frame manager under its name.
		/// </summary>
		public void DeleteFigureAndAllRelatedData(string name)
		{
			RemoveFigure(name);
			m_drawOrderGraph.RemoveStickman(name);
			m_parentGraph.RemoveStickman(name);
			foreach (IFrameManager manager in GetFrameManagers(name))
				RemoveFrameManager(manager.ToolType, manager.PathKey);
		}

		public string GenerateStickmanName(string suggest)
		{
			return GenerateName(suggest, m_itemsByName);
		}

		public string GenerateCameraName(string suggest)
		{
			return GenerateName(suggest, Managers("CAMERA"));
		}

		public string GenerateSoundName(string suggest)
		{
			return GenerateName(suggest, m_soundTracks);
		}

		/// <summary>
		/// The suggestion when it is free, else the first free one of suggest1, suggest2, ...
		/// </summary>
		private static string GenerateName(string suggest, IDictionary taken)
		{
			if (suggest == null || suggest == "")
				suggest = "item";
			if (!taken.Contains(suggest))
				return suggest;
			int i = 1;
			while (taken.Contains(suggest + i))
				i++;
			return suggest + i;
		}

		#endregion

		#region Frame managers

		/// <summary>
		/// Which managers a tool works on: the path and parent tools key the placement, and both
		/// drawing tools the canvases.
		/// </summary>
		private static string Kind(STICKMAN_TOOL_TYPE toolType)
		{
			string kind = toolType.ToString();
			if (kind == "PATH" || kind == "PARENT")
				return "MATRIX";
			if (kind == "DRAWING_TOOL")
				return "DRAWING";
			return kind;
		}

		private SortedList Managers(string kind)
		{
			SortedList managers = (SortedList)m_frameManagers[kind];
			if (managers == null)
			{
				managers = new SortedList();
				m_frameManagers[kind] = managers;
			}
			return managers;
		}

		private static IFrameManager CreateFrameManager(string kind, string path)
		{
			switch (kind)
			{
				case "MATRIX": return new MatrixFrameManager(path);
				case "CONTROL_POINTS": return new ControlPointFrameManager(path);
				case "SWITCH": return new SwitchFrameManager(path);
				case "CAMERA": return new CameraFrameManager(720, 576, path);
				case "DRAWING": return new CanvasFrameManager(path);
			}
			return null;
		}

		/// <summary>
		/// The manager of the tool at the path. A missing one is made and added when create is
		/// true; sound tracks are only made by AddSoundTrackManager.
		/// </summary>
		public IFrameManager FrameManager(STICKMAN_TOOL_TYPE toolType, string path, bool create)
		{
			if (path == null)
				return null;
			if (toolType == STICKMAN_TOOL_TYPE.SPEAKER || toolType == STICKMAN_TOOL_TYPE.VOLUME)
			{
				SoundTrackManager track = GetSoundTrackManager(path);
				if (track == null)
					return null;
				return toolType == STICKMAN_TOOL_TYPE.SPEAKER ? track.Speaker : track.Volume;
			}
			string kind = Kind(toolType);
			SortedList managers = Managers(kind);
			IFrameManager manager = (IFrameManager)managers[path];
			if (manager == null && create)
			{
				manager = CreateFrameManager(kind, path);
				if (manager != null)
					managers[path] = manager;
			}
			return manager;
		}

		public void AddFrameManager(IFrameManager manager)
		{
			Managers(Kind(manager.ToolType))[manager.PathKey] = manager;
		}

		public void RemoveFrameManager(STICKMAN_TOOL_TYPE toolType, string path)
		{
			if (path != null)
				Managers(Kind(toolType)).Remove(path);
		}

		private static bool BelongsTo(string path, string figure)
		{
			return path == figure || path.StartsWith(figure + "\\");
		}

		/// <summary>
		/// Paths of the tool's managers that belong to the figure.
		/// </summary>
		public string[] GetFrameManagers(STICKMAN_TOOL_TYPE toolType, string figure)
		{
			ArrayList paths = new ArrayList();
			foreach (string path in Managers(Kind(toolType)).Keys)
			{
				if (BelongsTo(path, figure))
					paths.Add(path);
			}
			return (string[])paths.ToArray(typeof(string));
		}

		/// <summary>
		/// Every manager of the figure, cameras and sounds left out.
		/// </summary>
		public IFrameManager[] GetFrameManagers(string figure)
		{
			ArrayList managers = new ArrayList();
			foreach (DictionaryEntry kind in m_frameManagers)
			{
				if ((string)kind.Key == "CAMERA")
					continue;
				foreach (DictionaryEntry entry in (SortedList)kind.Value)
				{
					if (BelongsTo((string)entry.Key, figure))
						managers.Add(entry.Value);
				}
			}
			return (IFrameManager[])managers.ToArray(typeof(IFrameManager));
		}

		/// <summary>
		/// Every manager, with the speaker and volume keys of each sound track.
		/// </summary>
		public IFrameManager[] GetFrameManagers()
		{
			ArrayList managers = new ArrayList();
			foreach (SortedList kind in m_frameManagers.Values)
				managers.AddRange(kind.Values);
			foreach (SoundTrackManager track in m_soundTracks.Values)
			{
				managers.Add(track.Speaker);
				managers.Add(track.Volume);
			}
			return (IFrameManager[])managers.ToArray(typeof(IFrameManager));
		}

		public string[] GetCameraes()
		{
			SortedList cameras = Managers("CAMERA");
			string[] names = new string[cameras.Count];
			cameras.Keys.CopyTo(names, 0);
			return names;
		}

		#endregion

		#region Sounds

		public void AddSoundTrackManager(string name, SoundTrackManager manager)
		{
			m_soundTracks[name] = manager;
		}

		public void RemoveSoundTrackManager(string name)
		{
			m_soundTracks.Remove(name);
		}

		public SoundTrackManager GetSoundTrackManager(string name)
		{
			return name == null ? null : (SoundTrackManager)m_soundTracks[name];
		}

		public string[] GetSoundTrackManagers()
		{
			string[] names = new string[m_soundTracks.Count];
			m_soundTracks.Keys.CopyTo(names, 0);
			return names;
		}

		#endregion

		#region Frames and drawing

		/// <summary>
		/// Sets every figure to the frame: control point positions and switch states, and the
		/// time server to the frame's time at 25 frames a second.
		/// </summary>
		public void SetFrame(float time)
		{
			m_frame = time;
			m_timeServer.Current = m_timeServer.Start + (long)(time * 40);
			foreach (StickmanListItem item in m_items)
				SetFrame(item.Doc, GetFrameManagers(item.Name), time, false);
		}

		/// <summary>
		/// Writes the managers' values at the frame into the figure; compute recomputes it.
		/// </summary>
		public void SetFrame(QuarinoDocument doc, IFrameManager[] managers, float time, bool compute)
		{
			foreach (IFrameManager manager in managers)
			{
				// Placements and canvases are not part of the figure; they are used when drawing.
				if (manager is MatrixFrameManager || manager is CanvasFrameManager)
					continue;
				IVariable value = manager.VariableAt(time);
				if (value is ControlPointStateCollection)
				{
					ControlPointStateCollection state = (ControlPointStateCollection)value;
					foreach (string name in state.Keys())
					{
						PointElement point = doc.Calculator.Variable(name) as PointElement;
						if (point != null)
							point.Pos = state.Item(name);
					}
				}
				else if (value is SwitchElement)
				{
					string name = manager.PathKey.Substring(manager.PathKey.LastIndexOf("\\") + 1);
					SwitchElement element = doc.Calculator.Variable(name) as SwitchElement;
					if (element != null)
						element.ShowIndex = ((SwitchElement)value).ShowIndex;
				}
			}
			if (compute)
				doc.Compute();
		}

		/// <summary>
		/// Draws the animation at the frame in draw order, seen through the camera transform.
		/// </summary>
		public void Render(IGraphics g, Matrix camera, float time)
		{
			m_frame = time;
			Matrix original = g.GetTransform(this);
			g.MultiplyTransform(this, camera);
			m_drawOrderGraph.Draw(g, time);
			g.SetTransform(this, original);
		}

		/// <summary>
		/// Draws the frame as the named camera sees it, moved by the offset. A camera's view
		/// already centres its screen.
		/// </summary>
		public void Draw(IGraphics g, PointF offset, string camera, float time)
		{
			SetFrame(time);
			CameraFrameManager manager = (CameraFrameManager)FrameManager(STICKMAN_TOOL_TYPE.CAMERA, camera, false);
			Matrix original = g.GetTransform(this);
			g.TranslateTransform(this, offset.X, offset.Y);
			Render(g, manager == null ? new Matrix() : manager.CameraAt(time).Matrix, time);
			g.SetTransform(this, original);
		}

		/// <summary>
		/// Draws one figure where its placement and parents put it at the frame.
		/// </summary>
		public void DrawStickman(IGraphics g, string name, float time)
		{
			QuarinoDocument doc = GetFigure(name);
			if (doc == null)
				return;
			Matrix original = g.GetTransform(this);
			g.MultiplyTransform(this, FigureMatrix(name, time));
			doc.Draw(g, true);
			g.SetTransform(this, original);
		}

		private Matrix FigureMatrix(string name, float time)
		{
			if (m_parentGraph.GetNode(name) == null)
				return ((MatrixFrameManager)FrameManager(STICKMAN_TOOL_TYPE.MATRIX, name, true)).MatrixAt(time).Matrix.Clone();
			return m_parentGraph.ComputeMatrix(name, this, time);
		}

		private void DrawOrderGraph_DrawStickman(object sender, DrawOrderGraph.DrawItemEventArgs evt)
		{
			DrawStickman(evt.Graphics, evt.Name, evt.Frame);
		}

		private void DrawOrderGraph_SelectStickman(object sender, DrawOrderGraph.SelectItemEventArgs evt)
		{
			QuarinoDocument doc = GetFigure(evt.Name);
			if (doc == null)
				return;
			Matrix inverse = FigureMatrix(evt.Name, evt.Frame);
			if (!inverse.IsInvertible)
				return;
			inverse.Invert();
			PointF[] points = new PointF[] { evt.SelectPosition };
			inverse.TransformPoints(points);
			evt.IsHitted = doc.TestHit(points[0].X, points[0].Y) != null;
		}

		private void DrawOrderGraph_DrawInfinityCanvas(string pathKey, IGraphics graphics)
		{
			IFrameManager manager = FrameManager(STICKMAN_TOOL_TYPE.DRAWING, pathKey, false);
			if (manager != null && manager.KeyFrames.Count > 0)
				((InfinityCanvas)manager.VariableAt(m_frame)).Draw(graphics);
		}

		#endregion

		#region Copy, merge, clean up

		/// <summary>
		/// A copy with its own figures, graphs, frame managers and time server, to draw other
		/// frames without touching this one. Sounds, animation range and game settings are shared.
		/// </summary>
		public StickmanDocument Copy()
		{
			StickmanDocument copy = new StickmanDocument();
			foreach (StickmanListItem item in m_items)
			{
				QuarinoDocument doc = item.Doc.Copy();
				doc.TimeServer = copy.m_timeServer;
				copy.AddStickmanListItem(new StickmanListItem(item.Name, doc, item.Filename));
			}
			copy.SetDrawOrderGraph(m_drawOrderGraph.Copy(copy));
			copy.m_parentGraph = m_parentGraph.Copy(copy);
			foreach (SortedList kind in m_frameManagers.Values)
			{
				foreach (IFrameManager manager in kind.Values)
					copy.AddFrameManager(manager.Copy());
			}
			copy.m_soundTracks = m_soundTracks;
			copy.m_soundListItems = m_soundListItems;
			copy.m_animationInfo = m_animationInfo;
			copy.m_gameLogic = m_gameLogic;
			copy.m_frame = m_frame;
			return copy;
		}

		/// <summary>
		/// Adds the figures, their keys and parents, the cameras and the sounds of another
		/// animation. Names already used here get a free name.
		/// </summary>
		public void Merge(StickmanDocument from)
		{
			Hashtable names = new Hashtable();
			foreach (StickmanListItem item in from.m_items)
			{
				string name = GenerateStickmanName(item.Name);
				names[item.Name] = name;
				item.Doc.TimeServer = m_timeServer;
				AddFigure(name, item.Filename, item.Doc);
				foreach (IFrameManager manager in from.GetFrameManagers(item.Name))
				{
					IFrameManager copy = manager.Copy();
					copy.PathKey = name + manager.PathKey.Substring(item.Name.Length);
					AddFrameManager(copy);
				}
			}
			foreach (DictionaryEntry entry in from.m_parentGraph.Nodes)
			{
				string name = (string)names[entry.Key];
				foreach (ParentConnection connection in ((ParentGraphNode)entry.Value).Connections)
				{
					string parent = connection.Parent == null ? null : (string)names[connection.Parent];
					m_parentGraph.AddConnection(name, parent, connection.Container, connection.StartTime);
				}
			}
			foreach (DictionaryEntry entry in from.Managers("CAMERA"))
			{
				IFrameManager copy = ((IFrameManager)entry.Value).Copy();
				copy.PathKey = GenerateCameraName((string)entry.Key);
				AddFrameManager(copy);
			}
			foreach (DictionaryEntry entry in from.m_soundTracks)
			{
				SoundListItem sound = (SoundListItem)from.m_soundListItems[entry.Key];
				string name = GenerateSoundName((string)entry.Key);
				sound.Name = name;
				m_soundListItems[name] = sound;
				AddSoundTrackManager(name, (SoundTrackManager)entry.Value);
			}
		}

		/// <summary>
		/// Stops the sound and lets go of the figures and the sound files.
		/// </summary>
		public void CleanUp()
		{
			if (m_soundManager != null)
			{
				m_soundManager.Stop();
				m_soundManager.CleanUp();
			}
			foreach (SoundListItem sound in m_soundListItems.Values)
				sound.CloseStream();
			foreach (StickmanListItem item in m_items)
				item.Doc.Clear();
		}

		#endregion

		#region File

		public void Save(string filename)
		{
			using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
			{
				Save(stream);
			}
		}

		/// <summary>
		/// Layout: magic and version, animation range, figures (in draw order, each figure as a
		/// figure file), the draw order, parent connections, the frame managers by kind, sounds
		/// and the game settings as XML.
		/// </summary>
		public void Save(Stream stream)
		{
			BinaryWriter w = new BinaryWriter(stream);
			w.Write(FILE_MAGIC);
			w.Write(FILE_VERSION);

			AnimationInfo info = m_animationInfo;
			w.Write(info.Start);
			w.Write(info.End);
			w.Write(info.HasEnding);
			w.Write((int)info.AnimationType);
			foreach (bool format in new bool[] { info.MP4, info.MOV, info.MPEG, info.FLV, info.ASF, info.M4V, info.VCD, info.VOB, info.SWF })
				w.Write(format);

			// Figures go in draw order, so adding them back rebuilds the top level order.
			ArrayList order = new ArrayList();
			ArrayList orderMoves = new ArrayList();
			CollectDrawOrder(m_drawOrderGraph.Base.First, m_drawOrderGraph.Base.First.Next, order, orderMoves);
			foreach (StickmanListItem item in m_items)
			{
				if (!order.Contains(item.Name))
					order.Add(item.Name);
			}
			w.Write(m_items.Count);
			foreach (string name in order)
			{
				StickmanListItem item = GetStickmanListItem(name);
				if (item == null)
					continue;
				w.Write(item.Name);
				w.Write(item.Filename == null ? "" : item.Filename);
				MemoryStream figure = new MemoryStream();
				item.Doc.Save(new BinaryWriter(figure));
				w.Write((int)figure.Length);
				w.Write(figure.ToArray());
			}

			WriteMoves(w, orderMoves);
			WriteMoves(w, m_drawOrderGraph.MoveOperations);

			w.Write(m_parentGraph.Nodes.Count);
			foreach (DictionaryEntry entry in m_parentGraph.Nodes)
			{
				w.Write((string)entry.Key);
				ArrayList connections = ((ParentGraphNode)entry.Value).Connections;
				w.Write(connections.Count);
				foreach (ParentConnection connection in connections)
				{
					WriteNullable(w, connection.Parent);
					WriteNullable(w, connection.Container);
					w.Write(connection.StartTime);
				}
			}

			SortedList managers = Managers("MATRIX");
			w.Write(managers.Count);
			foreach (DictionaryEntry entry in managers)
			{
				StickmanReadWriter.SaveMatrixFrameManager(w, (string)entry.Key, (MatrixFrameManager)entry.Value);
				w.Write(((IFrameManager)entry.Value).LoopKeyFramesForever);
			}
			managers = Managers("CONTROL_POINTS");
			w.Write(managers.Count);
			foreach (DictionaryEntry entry in managers)
			{
				string path = (string)entry.Key;
				StickmanReadWriter.SaveControlPointFrameManager(w, path, (ControlPointFrameManager)entry.Value, GetFigure(path.Split('\\')[0]));
				w.Write(((IFrameManager)entry.Value).LoopKeyFramesForever);
			}
			managers = Managers("SWITCH");
			w.Write(managers.Count);
			foreach (DictionaryEntry entry in managers)
			{
				StickmanReadWriter.SaveSwitchFrameManager(w, (string)entry.Key, (SwitchFrameManager)entry.Value);
				w.Write(((IFrameManager)entry.Value).LoopKeyFramesForever);
			}
			managers = Managers("CAMERA");
			w.Write(managers.Count);
			foreach (DictionaryEntry entry in managers)
			{
				w.Write((string)entry.Key);
				StickmanReadWriter.SaveCameraFrameManager(w, (CameraFrameManager)entry.Value);
				w.Write(((IFrameManager)entry.Value).LoopKeyFramesForever);
			}
			managers = Managers("DRAWING");
			w.Write(managers.Count);
			foreach (DictionaryEntry entry in managers)
			{
				w.Write((string)entry.Key);
				SaveCanvasFrameManager(w, (CanvasFrameManager)entry.Value);
				w.Write(((IFrameManager)entry.Value).LoopKeyFramesForever);
			}

			w.Write(m_soundTracks.Count);
			foreach (DictionaryEntry entry in m_soundTracks)
			{
				SoundListItem sound = (SoundListItem)m_soundListItems[entry.Key];
				w.Write(sound == null || sound.Filename == null ? "" : sound.Filename);
				StickmanReadWriter.SaveSoundFrameManager(w, (string)entry.Key, (SoundTrackManager)entry.Value);
			}

			StringWriter xml = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter(xml);
			m_gameLogic.Save(xmlWriter);
			xmlWriter.Flush();
			w.Write(xml.ToString());
			w.Flush();
		}

		/// <summary>
		/// Replaces the whole content with the animation in the stream.
		/// </summary>
		public void Read(Stream stream, Control control)
		{
			BinaryReader r = new BinaryReader(stream);
			if (r.ReadString() != FILE_MAGIC)
				throw new IOException("Not an animation file");
			int version = r.ReadInt32();
			if (version > FILE_VERSION)
				throw new IOException("The animation file is of a newer version (" + version + ")");

			m_items.Clear();
			m_itemsByName.Clear();
			m_frameManagers.Clear();
			m_soundTracks.Clear();
			m_soundListItems.Clear();
			m_parentGraph = new ParentGraph();
			SetDrawOrderGraph(new DrawOrderGraph());
			m_gameLogic = new GameLogic();

			AnimationInfo info = new AnimationInfo();
			info.Start = r.ReadInt32();
			info.End = r.ReadInt32();
			info.HasEnding = r.ReadBoolean();
			info.AnimationType = (AnimationInfo.ANIMATION_TYPE)r.ReadInt32();
			info.MP4 = r.ReadBoolean();
			info.MOV = r.ReadBoolean();
			info.MPEG = r.ReadBoolean();
			info.FLV = r.ReadBoolean();
			info.ASF = r.ReadBoolean();
			info.M4V = r.ReadBoolean();
			info.VCD = r.ReadBoolean();
			info.VOB = r.ReadBoolean();
			info.SWF = r.ReadBoolean();
			m_animationInfo = info;

			int count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string name = r.ReadString();
				string filename = r.ReadString();
				byte[] bytes = r.ReadBytes(r.ReadInt32());
				QuarinoDocument doc = CreateQuarinoDocument(control);
				doc.Read(new BinaryReader(new MemoryStream(bytes)));
				AddFigure(name, filename, doc);
			}

			foreach (DrawOrderGraph.MoveOperation move in ReadMoves(r))
				m_drawOrderGraph.Base.PerformMoveOperation(move);
			foreach (DrawOrderGraph.MoveOperation move in ReadMoves(r))
				m_drawOrderGraph.AddOperation(move);

			count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string name = r.ReadString();
				int connections = r.ReadInt32();
				for (int j = 0; j < connections; j++)
				{
					string parent = ReadNullable(r);
					string container = ReadNullable(r);
					int startTime = r.ReadInt32();
					if (m_parentGraph.GetNode(name) != null)
						m_parentGraph.AddConnection(name, parent, container, startTime);
				}
			}

			count = r.ReadInt32();
			for (int i = 0; i < count; i++)
				AddReadManager(StickmanReadWriter.ReadMatrixFrameManager(r), r);
			count = r.ReadInt32();
			for (int i = 0; i < count; i++)
				AddReadManager(StickmanReadWriter.ReadControlPointFrameManager(r), r);
			count = r.ReadInt32();
			for (int i = 0; i < count; i++)
				AddReadManager(StickmanReadWriter.ReadSwitchFrameManager(r), r);
			count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string name = r.ReadString();
				AddReadManager(StickmanReadWriter.ReadCameraFrameManager(r, control, name), r);
			}
			count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string path = r.ReadString();
				AddReadManager(ReadCanvasFrameManager(r, path), r);
			}

			count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string filename = r.ReadString();
				SoundTrackManager track = StickmanReadWriter.ReadSoundFrameManager(r);
				string name = track.Speaker.PathKey;
				SoundListItem sound = new SoundListItem();
				sound.Name = name;
				sound.Filename = filename;
				m_soundListItems[name] = sound;
				AddSoundTrackManager(name, track);
			}

			XmlTextReader xmlReader = new XmlTextReader(new StringReader(r.ReadString()));
			xmlReader.MoveToContent();
			m_gameLogic.Read(xmlReader);
			SetFrame(m_frame);
		}

		private void AddReadManager(IFrameManager manager, BinaryReader r)
		{
			manager.LoopKeyFramesForever = r.ReadBoolean();
			AddFrameManager(manager);
		}

		/// <summary>
		/// Walks the draw order depth first. Each figure after the first at the top is recorded as
		/// a move behind the item before it, or into the container it is first in, which is the
		/// order Read replays them in.
		/// </summary>
		private static void CollectDrawOrder(DrawOrderGraph.DrawItem head, DrawOrderGraph.DrawItem item, ArrayList figures, ArrayList moves)
		{
			for (; item != null; item = item.Next)
			{
				if (item.Name.IndexOf('\\') == -1)
				{
					figures.Add(item.Name);
					DrawOrderGraph.DrawItem previous = item.Previous;
					if (previous != head)
						moves.Add(new DrawOrderGraph.MoveOperation(0, DrawOrderGraph.MoveOperation.MOVE_TYPE.AFTER, item.Name, previous.Name));
				}
				CollectDrawOrder(head, item.Child, figures, moves);
			}
		}

		private static void WriteMoves(BinaryWriter w, ArrayList moves)
		{
			w.Write(moves.Count);
			foreach (DrawOrderGraph.MoveOperation move in moves)
			{
				w.Write(move.Time);
				w.Write((int)move.MoveType);
				w.Write(move.Item);
				w.Write(move.Relation);
			}
		}

		private static ArrayList ReadMoves(BinaryReader r)
		{
			ArrayList moves = new ArrayList();
			int count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				int time = r.ReadInt32();
				DrawOrderGraph.MoveOperation.MOVE_TYPE type = (DrawOrderGraph.MoveOperation.MOVE_TYPE)r.ReadInt32();
				string item = r.ReadString();
				moves.Add(new DrawOrderGraph.MoveOperation(time, type, item, r.ReadString()));
			}
			return moves;
		}

		private static void WriteNullable(BinaryWriter w, string text)
		{
			w.Write(text != null);
			if (text != null)
				w.Write(text);
		}

		private static string ReadNullable(BinaryReader r)
		{
			return r.ReadBoolean() ? r.ReadString() : null;
		}

		/// <summary>
		/// Per key the key header and the canvas tiles, each as its position and a PNG.
		/// </summary>
		private static void SaveCanvasFrameManager(BinaryWriter w, CanvasFrameManager manager)
		{
			w.Write(manager.KeyFrames.Count);
			foreach (KeyFrame key in manager.KeyFrames)
			{
				StickmanReadWriter.SaveKeyFrame(w, key);
				InfinityCanvas.Tile[] tiles = ((InfinityCanvas)key.Tag).All();
				w.Write(tiles.Length);
				foreach (InfinityCanvas.Tile tile in tiles)
				{
					w.Write(tile.Pos.X);
					w.Write(tile.Pos.Y);
					MemoryStream png = new MemoryStream();
					tile.Img.Bitmap.Save(png, ImageFormat.Png);
					w.Write((int)png.Length);
					w.Write(png.ToArray());
				}
			}
		}

		private static CanvasFrameManager ReadCanvasFrameManager(BinaryReader r, string path)
		{
			CanvasFrameManager manager = new CanvasFrameManager(path);
			int count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				KeyFrame key = StickmanReadWriter.ReadKeyFrame(r);
				InfinityCanvas canvas = new InfinityCanvas();
				int tiles = r.ReadInt32();
				for (int j = 0; j < tiles; j++)
				{
					PointF pos = new PointF(r.ReadSingle(), r.ReadSingle());
					Bitmap bitmap = new Bitmap(new MemoryStream(r.ReadBytes(r.ReadInt32())));
					canvas.AddTile(new InfinityCanvas.Tile(bitmap, pos), false);
				}
				key.Tag = canvas;
				manager.KeyFrames.AddKeyFrame(key);
			}
			return manager;
		}

		#endregion
	}
}
