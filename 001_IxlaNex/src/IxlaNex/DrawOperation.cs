/*
 * Draw operations that each hold a list of child operations and an element in Tag, and route their
 * drawing through that element. ColorTransformDrawOperation draws its children through a
 * ColorTransformGraphics built from the element's factor and target color. DeformDrawOperation
 * either warps the element's own image over a computed grid, caching the result between calls, or
 * draws its children through a DeformGraphics. EmitterDrawOperation hands drawing to its emitter,
 * which calls back per particle so the children are drawn under an extra transform. Copy methods
 * look up a fresh Tag in the calculator by the current tag's name and copy any children
 * recursively.
 */
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using IxlaNex;
using ExpressionLib;
using ImageLib;
using Microsoft.VisualBasic.CompilerServices;

namespace IxlaNex
{
    public class ColorTransformDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
    {
        public ColorTransformDrawOperation()
        {
        }

        /// <summary>
        /// Set only through Tag; Draw and Copy dereference it, so Tag must be assigned before
        /// either is called.
        /// </summary>
        private ColorTransformElement m_colorTransform;
        public override void Draw(IGraphics g)
        {
            // Children are drawn through this wrapper rather than g itself, so the color transform
            // reaches every child.
            ColorTransformGraphics colorTransformGraphics = new ColorTransformGraphics(g, m_colorTransform.Factor, m_colorTransform.TargetColor);
            foreach (IDrawOperation drawOp in m_children)
                colorTransformGraphics.DrawMe(drawOp);
        }
        public IVariable Tag
        {
            get
            {
                return m_colorTransform;
            }

            set
            {
                m_colorTransform = (ColorTransformElement)value;
            }
        }
        public IDrawOperation Copy(ExpressionLib.Calculator calc)
        {
            ColorTransformDrawOperation op = new ColorTransformDrawOperation();
            // The copy is bound to whatever variable the calculator holds under the same name; the
            // cast in the Tag setter throws if that variable is not a ColorTransformElement.
            op.Tag = calc[m_colorTransform.Name];
            foreach (IDrawOperation drawOp in m_children)
            {
                op.AddChild(drawOp.Copy(calc));
            }
            return op;
        }

        public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
        {
            int i = m_children.Count;
            // Children are tested from last to first, so the child drawn last, and therefore on
            // top, wins. Children that do not implement ITestHit are skipped.
            for (i = i - 1; i >= 0; i += -1)
            {
                IDrawOperation drawOp = (IDrawOperation)m_children[i];
                if (drawOp is ITestHit)
                {
                    IDrawOperation res = ((ITestHit)drawOp).TestHit(x, y, ref exitTest, doc);
                    // A child that sets exitTest ends the search even with a null result.
                    if (exitTest)
                        return res;
                    if (res != null)
                        return res;
                }
            }
            return null;
        }
    }

    public class DeformDrawOperation : DrawOperationCollection, IDrawOperation, ITestHit
    {
        /// <summary>
        /// Cache for the image-only path: the deformed bitmap, the transform it was rendered under,
        /// and its position in device coordinates.
        /// </summary>
        private Bitmap m_oldDrawImage;
        private Matrix m_oldMatrix;
        private PointF m_oldPos;
        private DeformElement m_deform;
        public DeformElement Deform
        {
            get
            {
                return m_deform;
            }

            set
            {
                m_deform = value;
            }
        }
        public override void Draw(IGraphics g)
        {
            // With no children, the element's own image is deformed; with children, their drawing
            // is deformed instead.
            if (m_children.Count == 0)
            {
                bool dirty;
                if (m_deform.Image == null)
                    return;

                dirty = false;

                // ComputeGrid sets dirty when the grid has to be re-rendered; a null grid means
                // the image is drawn undeformed at the origin.
                PointF[,] points = m_deform.ComputeGrid(ref dirty);
                if (points == null)
                {
                    g.DrawImage(this, m_deform.Image, default(float), default(float));
                    return;
                }
                Matrix matrix = g.GetTransform(this);

                if (dirty)
                {
                    // The image is warped under the current transform, and m_oldPos receives where
                    // the result must be drawn.
                    m_oldDrawImage = ImageDrawing.DeformedImage(m_deform.Image, points, m_deform.Units, matrix, ref m_oldPos);
                    m_oldMatrix = matrix.Clone();
                }
                else if (m_oldDrawImage != null)
                {
                    bool different = false;
                    // The first four matrix elements are the scale, rotation and shear part. If
                    // they match, only the translation moved, so the cached bitmap is shifted
                    // instead of being re-rendered. For example, an offset that goes from (10, 20)
                    // to (15, 20) adds 5 to m_oldPos.X.
                    for (int i = 0; i < 4; i++)
                    {
                        if (matrix.Elements[i] != m_oldMatrix.Elements[i])
                        {
                            different = true;
                            break;
                        }
                    }
                    if (different)
                        m_oldDrawImage = ImageDrawing.DeformedImage(m_deform.Image, points, m_deform.Units, matrix, ref m_oldPos);
                    else
                    {
                        m_oldPos.X += matrix.Elements[4] - m_oldMatrix.Elements[4];
                        m_oldPos.Y += matrix.Elements[5] - m_oldMatrix.Elements[5];
                    }
                    m_oldMatrix = matrix.Clone();
                }

                // The bitmap is already in device coordinates, so it is drawn under the identity
                // transform and the caller's transform is restored afterwards.
                g.SetTransform(this, new Matrix());
                g.DrawImage(this, m_oldDrawImage, m_oldPos.X, m_oldPos.Y);
                g.SetTransform(this, matrix);
            }
            else
            {
                // Children are warped from the base points toward the control points in screen
                // space, using the current pen factor and time.
                DeformGraphics deformGraphics = new DeformGraphics(g, m_deform.BasePoints.GetPoints(), m_deform.ControlPoints.GetPoints(), m_deform.Units, g.PenFactor, g.Time, g.GetScreenTransform(this));
                foreach (IDrawOperation drawOp in m_children)
                    deformGraphics.DrawMe(drawOp);
            }
        }
        public IVariable Tag
        {
            get
            {
                return m_deform;
            }

            set
            {
                m_deform = (DeformElement)value;
            }
        }
        public IDrawOperation Copy(ExpressionLib.Calculator calc)
        {
            DeformDrawOperation op = new DeformDrawOperation();
            op.Tag = calc[m_deform.Name];
            foreach (IDrawOperation drawOp in m_children)
            {
                op.AddChild(drawOp.Copy(calc));
            }
            return op;
        }

        public IDrawOperation TestHit(float x, float y, ref bool exitTest, object doc)
        {
            // Hit testing reuses Draw: a TestHitGraphics records in Current the operation drawn at
            // the point. A hit sets exitTest so an enclosing search stops.
            TestHitGraphics testGraphics = new TestHitGraphics(new PointF(x, y), doc);
            Draw(testGraphics);
            if (testGraphics.Current != null)
                exitTest = true;
            return (IDrawOperation)testGraphics.Current;
        }
    }

    public class DesignDrawOperation : DrawOperationCollection, IDrawOperation
    {
        private DesignElement m_design;
        public DesignElement Design
        {
            get
            {
                return m_design;
            }

            set
            {
                m_design = value;
            }
        }
        /// <summary>
        /// Draw does nothing; the children are drawn only when DrawDesign is called.
        /// </summary>
        public override void Draw(IGraphics r)
        {
        }

        public void DrawDesign(IGraphics g)
        {
            foreach (IDrawOperation drawOp in m_children)
                g.DrawMe(drawOp);
        }
        public IDrawOperation Copy(ExpressionLib.Calculator calc)
        {
            DesignDrawOperation op = new DesignDrawOperation();
            op.Tag = calc[m_design.Name];
            foreach (IDrawOperation drawOp in m_children)
            {
                op.AddChild(drawOp.Copy(calc));
            }
            return op;
        }
        public IVariable Tag
        {
            get
            {
                return m_design;
            }

            set
            {
                m_design = (DesignElement)value;
            }
        }
    }

    public class EmitterDrawOperation : DrawOperationCollection, IDrawOperation
    {
        private EmitterElement m_emitter;
        public virtual EmitterElement Emitter
        {
            get
            {
                return m_emitter;
            }

            set
            {
                // The handler is removed from the old emitter before it is added to the new one,
                // so only the current emitter can call back into this operation.
                if (m_emitter != null)
                    m_emitter.DrawParticle -= m_emitter_DrawParticle;
                m_emitter = value;
                if (m_emitter != null)
                    m_emitter.DrawParticle += m_emitter_DrawParticle;
            }
        }
        public override void Draw(IGraphics g)
        {
            // The emitter raises DrawParticle for its particles, passing this operation so the
            // handler can recognise its own calls.
            m_emitter.Draw(g, this);
        }
        public virtual IVariable Tag
        {
            get
            {
                return m_emitter;
            }

            set
            {
                Emitter = (EmitterElement)value;
            }
        }
        public virtual IDrawOperation Copy(ExpressionLib.Calculator calc)
        {
            EmitterDrawOperation op = new EmitterDrawOperation();
            op.Tag = calc[m_emitter.Name];
            foreach (IDrawOperation drawOp in m_children)
            {
                op.AddChild(drawOp.Copy(calc));
            }
            return op;
        }

        private void m_emitter_DrawParticle(object sender, EmitterDrawOperation op, IGraphics g, Matrix matrix)
        {
            // One emitter can serve several operations, so callbacks meant for another operation
            // are ignored.
            if (!object.ReferenceEquals(op, this))
                return;
            Matrix matrix0 = g.GetTransform(this);
            // A clone is multiplied so that matrix0 keeps the unchanged transform, which is
            // restored once the children are drawn.
            Matrix matrix1 = g.GetTransform(this).Clone();
            matrix1.Multiply(matrix);
            g.SetTransform(this, matrix1);

            foreach (IDrawOperation drawOp in m_children)
                drawOp.Draw(g);
            g.SetTransform(this, matrix0);
        }
    }

    public class EmptyDrawOperation : IDrawOperation
    {
        private IVariable m_tag;
        public IDrawOperation Copy(ExpressionLib.Calculator calc)
        {
            EmptyDrawOperation op = new EmptyDrawOperation();
            // Only the tag is rebound; this operation has no children to copy.
            op.Tag = calc[m_tag.Name];
            return op;
        }

        public void Draw(IGraphics g)
        {
        }

        public IVariable Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }
    }
}
