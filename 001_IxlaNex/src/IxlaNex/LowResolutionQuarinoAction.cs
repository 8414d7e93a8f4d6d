/*
 * Adds a quarter-resolution copy of an image and puts both versions under a switch, so the switch
 * can choose which one is drawn. StartAction stops with a help step if the image has no bitmap.
 * Otherwise it shows a switch picker and prepares the button and help steps. LowResolution then
 * builds the small bitmap and a matrix that scales it back to the original size. It replaces each
 * draw operation of the image with the switch's draw operation holding both versions. All changes
 * go through one QuarinoHelper into one undo group.
 */
using System;
using System.Drawing;

namespace IxlaNex
{
    public class LowResolutionQuarinoAction : IQuarinoAction
    {
        private QuarinoActionsControl m_actionsControl;
        private string m_selectedVariable;
        private SelectVariableStepControl m_selectResolutionSwitchStep;
        private ButtonStepControl m_lowResolutionStep;
        private HelpStepControl m_helpStep;
        private HelpStepControl m_selectSwitchHelpStep;

        public LowResolutionQuarinoAction()
        {
        }

        /// <summary>
        /// This returns true only for ImageElement variables. StartAction and LowResolution cast to
        /// ImageElement on the same basis.
        /// </summary>
        public static bool CanPerformActionOnVariable(IVariable variable)
        {
            if (variable is ImageElement)
            {
                return true;
            }
            return false;
        }


        public QuarinoActionsControl QuarinoActionsControl
        {
            get
            {
                return m_actionsControl;
            }
            set
            {
                m_actionsControl = value;
            }
        }

        public string SelectedVariable
        {
            get
            {
                return m_selectedVariable;
            }
            set
            {
                m_selectedVariable = value;
            }
        }

        public void StartAction()
        {
            // If the named variable is not an ImageElement, this cast throws InvalidCastException.
            ImageElement image = (ImageElement)m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
            if (image.Image == null)
            {
                m_helpStep = new HelpStepControl();
                m_helpStep.HelpText = Language.Quarino.USE_THE_ACTION_OPEN_FILE_BEFORE_CREATING_A_LOW_RESOLUTION_OF_THE_IMAGE + ".";
                m_actionsControl.PushControl(m_helpStep);
                return;
            }

            m_selectResolutionSwitchStep = new SelectVariableStepControl();
            // The picker is offered "resolutionSwitch" as its recommended variable.
            m_selectResolutionSwitchStep.RecommendVariable = "resolutionSwitch";
            m_selectResolutionSwitchStep.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator;
            m_selectResolutionSwitchStep.SelectType = typeof(SwitchElement);
            m_selectResolutionSwitchStep.SelectVariableText = Language.Quarino.SELECT_SWITCH;
            m_selectResolutionSwitchStep.RefreshData();

            m_actionsControl.PushControl(m_selectResolutionSwitchStep);
            m_selectResolutionSwitchStep.NextClicked += new EventHandler(m_selectResolutionSwitchStep_NextClicked);
            m_lowResolutionStep = new ButtonStepControl();
            m_lowResolutionStep.ButtonText = Language.Quarino.LOW_RESOLUTION;
            m_lowResolutionStep.ButtonClicked += new EventHandler(m_lowResolutionStep_ButtonClicked);
            m_selectSwitchHelpStep = new HelpStepControl();
            m_selectSwitchHelpStep.HelpText = Language.Quarino.SELECT_THE_SWITCH_THAT_CONTROLS_HIGH_OR_LOW_RESOLUTION + ".";

            // If the picker already has a switch selected after RefreshData, the button step is
            // shown at once. Otherwise help text explains which switch to pick.
            if (m_selectResolutionSwitchStep.SelectedVariable != null)
            {
                m_actionsControl.PushControl(m_lowResolutionStep);
            }
            else
            {
                m_actionsControl.PushControl(m_selectSwitchHelpStep);
            }
        }





        private void LowResolution()
        {

            IQuarino app = m_actionsControl.App;
            QuarinoDocument doc = m_actionsControl.App.QuarinoDocument;
            string switchName = m_selectResolutionSwitchStep.SelectedVariable;
            SwitchElement sw = (SwitchElement)doc.Calculator[switchName];

            IVariable selectedVariable = doc.Calculator[m_selectedVariable];
            string variableName = selectedVariable.Name;

            UndoSubUndoListAction undo = new UndoSubUndoListAction(Language.Quarino.LOW_RESOLUTION + " '" + variableName + "'");
            QuarinoHelper helper = new QuarinoHelper(app, undo);


            ImageElement image = (ImageElement)selectedVariable;
            string baseName = Utils.GetBaseName(variableName);
            // The default name is the base name plus "LowRes". If that name is taken, a name
            // generated from "image" is used instead. The matrix name follows the same rule below,
            // falling back to "matrix".
            string lowResName = baseName + "LowRes";
            if (doc.Calculator[lowResName] != null)
            {
                lowResName = doc.Calculator.GenerateNewName("image");
            }
            ImageElement lowResImage = new ImageElement();

            // Each side is divided by 4 and rounded up. A 1000×750 image becomes 250×188, because
            // 187.5 rounds up to 188.
            Bitmap newImage = new Bitmap(image.Image, (int)Math.Ceiling(image.Image.Width / 4.0F), (int)Math.Ceiling(image.Image.Height / 4.0F));
            lowResImage.Image = newImage;


            MatrixElement matrixElement = new MatrixElement();
            matrixElement.Offset = new PointF(image.X, image.Y);
            // The scale is the original size divided by the small size, so the matrix draws the
            // small bitmap at the original size. In the 1000×750 example the scale is 4 by about
            // 3.99, because of the rounding up. The offset puts it at the original image's X and
            // Y.
            matrixElement.Scale = new PointF(image.Image.Width / (float)newImage.Width, image.Image.Height / (float)newImage.Height);

            string matrixName = baseName + "LowResMatrix";
            if (doc.Calculator[matrixName] != null)
            {
                matrixName = doc.Calculator.GenerateNewName("matrix");
            }

            matrixElement.Name = matrixName;
            helper.AddVariable(matrixElement);

            lowResImage.Name = lowResName;

            helper.AddVariable(lowResImage);


            // Every draw operation that uses the original image is rewritten.
            IDrawOperation[] drawOps = doc.DrawOrderManager.FindDrawOperations(selectedVariable);
            foreach (IDrawOperation drawOp in drawOps)
            {
                DrawOperationCollection parent = doc.DrawOrderManager.GetParent(drawOp);
                // The index is read before the original is removed. The switch is then inserted at
                // that index, so it takes the original's place in its parent.
                int index = parent.IndexOf(drawOp);


                IDrawOperation switchOp = DrawOrderManager.GetStandardDrawOperation(sw);
                helper.RemoveDrawOperation(drawOp);
                helper.AddDrawOperation(switchOp, parent, index);

                IDrawOperation matrixOp = DrawOrderManager.GetStandardDrawOperation(matrixElement);
                // The casts need the standard draw operations for SwitchElement and MatrixElement
                // to be DrawOperationCollection instances; otherwise they throw
                // InvalidCastException. The tree built is: the switch holds the matrix, which
                // holds the low-res image; then the switch holds the original operation, added
                // after the matrix.
                helper.AddDrawOperation(matrixOp, (DrawOperationCollection)switchOp, -1);

                IDrawOperation imageOp = DrawOrderManager.GetStandardDrawOperation(lowResImage);

                helper.AddDrawOperation(imageOp, (DrawOperationCollection)matrixOp, -1);
                helper.AddDrawOperation(drawOp, (DrawOperationCollection)switchOp, -1);
            }


            // Refresh first, then register the single undo entry, then refresh the actions control
            // so it shows the new variables.
            helper.Refresh();
            app.AddUndo(undo);
            m_actionsControl.RefreshData();
        }

        private void m_selectResolutionSwitchStep_NextClicked(object sender, System.EventArgs e)
        {
            m_actionsControl.ResetActionToControl(m_selectResolutionSwitchStep);
            m_actionsControl.PushControl(m_lowResolutionStep);
        }

        private void m_lowResolutionStep_ButtonClicked(object sender, System.EventArgs e)
        {
            LowResolution();
        }
    }
}
