/*
 * Models a keyboard event whose value maps a Keys value to a figure name, stored under the
 * "Actions" suffix. GenerateNode mirrors EventFigure: the add callback edits a copy of the map in
 * KeyActionsForm and activates on OK. The delete callback, set only when active, clears Active.
 * Each mapped key appears as a child node.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using IxlaNex.GameLib;

namespace IxlaNex.GameLib.Events
{
    public class EventKey : Event<Dictionary<Keys, string>>
    {
        public EventKey(string eventName)
            : base(eventName, "Actions") 
        {
            Actions = new Dictionary<Keys, string>();
        }

        public Dictionary<Keys, string> Actions
        {
            set { Value = value; }
            get { return Value; }
        }

        public override TreeNode GenerateNode(IStickman app, SettingsForFigure settings)
        {
            TreeNode root = base.GenerateNode(app, settings);
            StickmanDocument stickmanDoc = app.StickmanDocument;
            NodeAction<SettingsForFigure> nodeAction = new NodeAction<SettingsForFigure>();
            nodeAction.Data = settings;

            nodeAction.AddAction = delegate(SettingsForFigure data)
            {
                KeyActionsForm actionsForm = new KeyActionsForm();
                // Copies the map so that a cancelled dialog changes nothing. On OK the whole
                // dictionary is swapped for the dialog's.
                actionsForm.Actions = new Dictionary<Keys, string>(Actions);
                actionsForm.StickmanDocument = stickmanDoc.Copy();
                if (actionsForm.ShowDialog() == DialogResult.OK)
                {
                    Actions = actionsForm.Actions;
                    Active = true;
                }
            };

            root.Tag = nodeAction;
            if (Active)
            {
                nodeAction.DeleteAction =
                    delegate(SettingsForFigure data)
                    {
                        Active = false;
                    };
                foreach (Keys key in Actions.Keys)
                {
                    // Rows show the key's enum name and the target figure's caption. An unknown
                    // figure shows GetFigureText's fallback text.
                    string fieldValue = stickmanDoc.GameLogic.GetFigureText(Actions[key]);
                    
                    TreeNode node = new TreeNode(key.ToString() + ": " + fieldValue);
                    node.Tag = nodeAction;
                    root.Nodes.Add(node);
                }
            }

            return root;
        }
    }
}
