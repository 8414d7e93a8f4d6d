/*
 * Holds per-figure game settings keyed by figure name, and is the bridge between the document, the
 * editor tree, XML and game start. Refresh syncs the map with the figures the document currently
 * has. Save and Read move the settings to and from a GameLogic element. GenerateFigureNodes builds
 * the editor tree, and Start creates a GameState for each figure marked to load on start. Events
 * elsewhere turn stored figure names into display text through GetFigureText.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace IxlaNex.GameLib
{
    public class GameLogic
    {
        /// <summary>
        /// Keyed by figure name. The Figure value of each entry is the key it was stored under in
        /// Read and Refresh.
        /// </summary>
        Dictionary<string, SettingsForFigure> m_figureSettings =
            new Dictionary<string,SettingsForFigure>();

        public GameLogic()
        {
        }

        public Dictionary<string, SettingsForFigure> FigureSettings
        {
            get { return m_figureSettings; }
        }

        public SettingsForFigure GetSettingsForFigure(string figure)
        {
            if (!m_figureSettings.ContainsKey(figure))
            {
                return null;
            }
            return m_figureSettings[figure];    
        }

        public string GetFigureText(string figure)
        {
            // Unknown names get this fixed text instead of null, so tree nodes and list rows
            // always get a label.
            string text = "Figure not found";
            SettingsForFigure settings = GetSettingsForFigure(figure);
            if (settings != null)
            {
                 text = settings.Caption; 
            }
            return text;
        }

        public void Save(XmlWriter w)
        {
            w.WriteStartElement("GameLogic");
            foreach (SettingsForFigure settings in m_figureSettings.Values)
            {
                settings.Save(w);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// The reader's current element is loaded whole into an XmlDocument, and the outer reader
        /// is then advanced past it. Only "Figure" children that yield a non-null Figure are kept.
        /// A later duplicate name replaces an earlier one, and entries already in the map are kept
        /// unless overwritten.
        /// </summary>
        public void Read(XmlReader r)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(r.ReadSubtree());
            r.Read();
            XmlNode itemNode = doc.DocumentElement;
            foreach (XmlNode node in itemNode.ChildNodes)
            {
                if (node.Name == "Figure")
                {
                    SettingsForFigure settings = new SettingsForFigure();
                    settings.Read(node);
                    if (settings.Figure != null)
                    {
                        m_figureSettings[settings.Figure] = settings;
                    }
                }
            }
        }  

        public GameLogic Copy()
        {
            return this;
        }

        /// <summary>
        /// Names present in the document but absent here get default settings. Names whose figure
        /// the document no longer returns are dropped. The removals are gathered first, because
        /// removing from a Dictionary while enumerating it throws InvalidOperationException.
        /// </summary>
        public void Refresh(StickmanDocument document)
        {
            string[] figuresArray = document.GetFigures();
            foreach (string figure in figuresArray)
            {
                if (!m_figureSettings.ContainsKey(figure))
                {
                    SettingsForFigure settings = new SettingsForFigure(document, figure);
                    m_figureSettings[figure] = settings;
                }
            }

            List<string> toRemove = new List<string>();
            foreach (string name in m_figureSettings.Keys)
            {
                QuarinoDocument figure = document.GetFigure(name);
                if (figure == null)
                {
                    toRemove.Add(name);
                }
            }

            foreach (string name in toRemove)
            {
                m_figureSettings.Remove(name);
            }
        }

        public TreeNode GenerateFigureNodes(IStickman app)
        {
            TreeNode root = new TreeNode("Figures");
            foreach (SettingsForFigure settings in m_figureSettings.Values)
            {
                TreeNode settingNode = settings.GenerateNode(app);
                root.Nodes.Add(settingNode);
            }
            return root;
        }

        /// <summary>
        /// Only settings with LoadOnStart produce a state, in the dictionary's enumeration order.
        /// With no such figures the result is an empty array.
        /// </summary>
        public GameState[] Start(StickmanDocument stickmanDoc, Control renderBox)
        {
             List<GameState> states = new List<GameState>();
             foreach (SettingsForFigure settings in m_figureSettings.Values)
             {
                 if (settings.LoadOnStart)
                 {
                     GameState state = GameState.FromSettingsForFigure(stickmanDoc, settings, renderBox);
                     states.Add(state);
                 }
             }
             return states.ToArray();
        }
    }
}
