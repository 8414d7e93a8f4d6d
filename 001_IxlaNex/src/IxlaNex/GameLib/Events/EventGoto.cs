/*
 * Models a "go to figure" event whose value is a single figure name stored under the "Figure"
 * suffix. GenerateNode offers either a delete action or an add action, never both. An active event
 * shows one "Go to" child and can be deactivated. An inactive event opens SelectFigureForm and
 * becomes active with the chosen figure on OK.
 */
using System.Windows.Forms;
using IxlaNex.GameLib;

namespace IxlaNex.GameLib.Events
{
    public class EventGoto : Event<string>
    {
        public EventGoto(string eventName)
            : base(eventName, "Figure")
        {
        }

        public string Figure
        {
            set { Value = value; }
            get { return Value; }
        }

        public override TreeNode GenerateNode(IStickman app, SettingsForFigure settings)
        {
            StickmanDocument stickmanDoc = app.StickmanDocument;
            TreeNode root = base.GenerateNode(app, settings);
            // Active and inactive nodes get separate NodeActions. The tree offers delete only for
            // an active event and add only for an inactive one.
            if (Active)
            {
                TreeNode gotoNode = new TreeNode("Go to: " + stickmanDoc.GameLogic.GetFigureText(Figure));
                root.Nodes.Add(gotoNode);
                NodeAction<SettingsForFigure> action = new NodeAction<SettingsForFigure>();
                action.Data = settings;
                action.DeleteAction =
                    delegate(SettingsForFigure data)
                    {
                        Active = false;
                    };
                root.Tag = action;
                gotoNode.Tag = action;
            }
            else
            {
                NodeAction<SettingsForFigure> action = new NodeAction<SettingsForFigure>();
                action.Data = settings;
                action.AddAction =
                    delegate(SettingsForFigure data)
                    {
                        SelectFigureForm form = new SelectFigureForm();
                        form.StickmanDocument = stickmanDoc.Copy();
                        // Pre-selects the figure from the last activation. Deleting clears only
                        // Active, so that figure name is still stored.
                        form.SelectedFigure = Figure;
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            Active = true;
                            Figure = form.SelectedFigure;
                        }
                    };
                root.Tag = action;
            }

            return root;
        }
    }
}
