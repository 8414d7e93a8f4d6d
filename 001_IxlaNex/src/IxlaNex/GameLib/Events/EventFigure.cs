/*
 * Models a collision event whose value maps a figure name to an action figure name, stored under
 * the "Actions" suffix. GenerateNode builds a tree node whose Tag is a NodeAction. Its add
 * callback opens FigureActionsForm on a copy of the map. Its delete callback, offered only while
 * the event is active, clears Active. When active, the node has one child per mapping.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using IxlaNex.GameLib;

namespace IxlaNex.GameLib.Events
{
    public class EventFigure : Event<Dictionary<string, string>>
    {
        public EventFigure(string eventName)
            : base(eventName, "Actions")
        {
            Actions = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Actions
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
                FigureActionsForm actionsForm = new FigureActionsForm();
                // The dialog edits a copy of the map, so cancelling leaves Actions unchanged. On
                // OK the dialog's dictionary replaces it and the event becomes active.
                actionsForm.Actions = new Dictionary<string, string>(Actions);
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
                // Deleting only clears Active and keeps Actions. Adding again later therefore
                // reopens the dialog with the earlier entries.
                nodeAction.DeleteAction =
                    delegate(SettingsForFigure data)
                {
                    Active = false;
                };
                
                foreach (string key in Actions.Keys)
                {
                    string fieldValue = stickmanDoc.GameLogic.GetFigureText(Actions[key]);
                    string fieldName = stickmanDoc.GameLogic.GetFigureText(key);

                    TreeNode node = new TreeNode(key.ToString() + ": " + fieldValue);
                    // Every child shares the root's NodeAction, so add or delete from any row acts
                    // on the whole event.
                    node.Tag = nodeAction;
                    root.Nodes.Add(node);
                }    
            }
            return root;
        }
    }
}
