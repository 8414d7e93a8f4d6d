/*
 * Models an event that pairs one key with one figure in a NotKeyData value. It overrides both XML
 * methods to spread the pair over separate attributes instead of the single Name+Prop attribute.
 * GenerateNode shows one "key: caption" child and a delete action while active. While inactive it
 * offers an add action that opens SelectFigureForm with the key picker shown.
 */
using System;
using System.Windows.Forms;
using IxlaNex.GameLib;

namespace IxlaNex.GameLib.Events
{
    public class EventNotKey : Event<NotKeyData>
    {
        public EventNotKey(string eventName)
            : base(eventName, "NotKeyData") 
        {
            // The Key and Figure properties dereference Value directly, so Value must stay
            // non-null. The constructor creates it up front.
            Value = new NotKeyData();
        }

        public Keys Key
        {
            set { Value.Key = value; }
            get { return Value.Key;  }
        }

        public string Figure
        {
            set { Value.Figure = value; }
            get { return Value.Figure; }
        }

        /// <summary>
        /// Base.Write is not called. Three attributes are written by hand: Name holds Active,
        /// Name+"Keys" holds the key and Name+"Figure" holds the figure, and the figure attribute
        /// is skipped when it is null.
        /// </summary>
        public override void Write(System.Xml.XmlWriter w)
        {
            w.WriteAttributeString(Name, Active.ToString(c));
            w.WriteAttributeString(Name + "Keys", ToXml(Key));
            if (Figure != null)
            {
                w.WriteAttributeString(Name + "Figure", Figure);
            }
        }

        /// <summary>
        /// Mirrors Write attribute by attribute. A missing attribute leaves the current value in
        /// place. Boolean.Parse accepts only "True" or "False" (any case), so any other text throws
        /// FormatException.
        /// </summary>
        public override void Read(System.Xml.XmlNode node)
        {
            if (node.Attributes[Name] != null)
            {
                Active = Boolean.Parse(node.Attributes[Name].Value);
            }

            if (node.Attributes[Name + "Keys"] != null)
            {
                Key = (Keys)FromXml(
                    node.Attributes[Name + "Keys"].Value, typeof(Keys));
            }

            if (node.Attributes[Name + "Figure"] != null)
            {
                Figure = node.Attributes[Name + "Figure"].Value;
            }
        }

        public override TreeNode GenerateNode(IStickman app, SettingsForFigure settings)
        {
            StickmanDocument stickmanDoc = app.StickmanDocument;
            TreeNode root = base.GenerateNode(app, settings);
            // As in EventGoto, the two branches make exclusive actions: delete for an active event
            // and add for an inactive one.
            if (Active)
            {
                NodeAction<SettingsForFigure> action = new NodeAction<SettingsForFigure>();
                action.Data = settings;
                action.DeleteAction =
                    delegate(SettingsForFigure data)
                    {
                        Active = false;
                    };
                TreeNode n = new TreeNode(Key.ToString() + ": " + stickmanDoc.GameLogic.GetFigureText(Figure));
                root.Nodes.Add(n);
                root.Tag = action;
                n.Tag = action;
            }
            else
            {
                NodeAction<SettingsForFigure> action = new NodeAction<SettingsForFigure>();
                action.Data = settings;
                action.AddAction =
                    delegate(SettingsForFigure data)
                    {
                        SelectFigureForm form = new SelectFigureForm();
                        form.StickmanDocument = stickmanDoc;
                        // The current key and figure are passed in so that the picker opens on
                        // them. Both are copied back, and Active set, only on OK.
                        form.ShowKeyboardKey = true;
                        form.KeyboardKey = Key;
                        form.SelectedFigure = Figure;
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            Active = true;
                            Figure = form.SelectedFigure;
                            Key = form.KeyboardKey;
                        }
                    };
                root.Tag = action;
            }

            return root;
        }
    }
}
