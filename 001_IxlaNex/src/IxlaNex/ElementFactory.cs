/*
 * Translates between element objects and short string keys in both directions. ElementTypeName
 * tests an IVariable against a fixed chain of types, returns the matching key and reports through
 * isElement whether that kind counts as an element. CreateElement takes such a key and builds a
 * new instance of the matching type with its parameterless constructor. Each key that
 * ElementTypeName returns has a case in CreateElement, so a key read off one object can become a
 * fresh object of the same kind, as CreateNewOfSameHelper does. When a kind is added, both methods
 * must be extended with the same spelling.
 */
using System;

namespace IxlaNex {
    public class ElementFactory {

        /// <summary>
        /// Returns the key for the runtime type of var. The is tests run in the order written and
        /// the first match wins, so if a listed type derived from one listed later, the later key
        /// would never be returned for it. Each matching branch writes isElement before returning.
        /// Example: a PenElement sets isElement to false and yields "pen", while a LineElement sets
        /// it to true and yields "line".
        /// </summary>
        public static string ElementTypeName(IVariable var, ref bool isElement) {
            // A null var fails every is test and falls through to the final else.
            if (var is RectangleElement) {
                isElement = true;
                return "rect";
            } else if (var is RectangleBorderElement) {
                isElement = true;
                return "rectBorder";
            } else if (var is EllipseElement) {
                isElement = true;
                return "ellipse";
            } else if (var is EllipseBorderElement) {
                isElement = true;
                return "ellipseBorder";
            } else if (var is LineElement) {
                isElement = true;
                return "line";
            } else if (var is CurveElement) {
                isElement = true;
                return "curve";
            } else if (var is CurveBorderElement) {
                isElement = true;
                return "curveBorder";
            } else if (var is OpenCurveElement) {
                isElement = true;
                return "openCurve";
            } else if (var is PolygonElement) {
                isElement = true;
                return "polygon";
            } else if (var is PolygonBorderElement) {
                isElement = true;
                return "polygonBorder";
            } else if (var is BitmapElement) {
                isElement = true;
                return "bitmap";
            } else if (var is TextElement) {
                isElement = true;
                return "text";
            } else if (var is TextBorderElement) {
                isElement = true;
                return "textBorder";
            } else if (var is ImageElement) {
                isElement = true;
                return "image";
            } else if (var is AbsoluteElement) {
                isElement = true;
                return "absolute";
            } else if (var is ColorTransformElement) {
                isElement = true;
                return "colorTransform";
            } else if (var is DeformElement) {
                isElement = true;
                return "deform";
            } else if (var is MatrixElement) {
                isElement = true;
                return "matrix";
            } else if (var is ClipElement) {
                isElement = true;
                return "clip";
            } else if (var is GradientBrushElement) {
                isElement = true;
                return "gradientBrush";
            } else if (var is PointElement) {
                isElement = true;
                return "point";
            } else if (var is RecursiveElement) {
                isElement = true;
                return "recursive";
            } else if (var is RevolveElement) {
                isElement = true;
                return "revolve";
            } else if (var is RepeatElement) {
                isElement = true;
                return "repeat";
            } else if (var is EmitterElement) {
                isElement = true;
                return "emitter";
            } else if (var is StrokeElement) {
                isElement = true;
                return "stroke";
            } else if (var is SwitchElement) {
                isElement = true;
                return "switch";
            } else if (var is DesignElement) {
                isElement = true;
                return "design";
            } else if (var is TagElement) {
                isElement = true;
                return "tag";
            } else if (var is TagFilterElement) {
                isElement = true;
                return "tagFilter";
            } else if (var is ViewElement) {
                isElement = true;
                return "view";
            } else if (var is VisibilityElement) {
                isElement = true;
                return "visibility";
            } else if (var is SkewElement) {
                isElement = true;
                return "skew";
            } else if (var is ZOrderElement) {
                // ZOrderElement maps to the all-lowercase "zorder", unlike the camel-case keys
                // around it; CreateElement's label uses the same spelling.
                isElement = true;
                return "zorder";
            } else if (var is BlurEffectElement) {
                isElement = true;
                return "blurEffect";
            } else if (var is GrayScaleElement) {
                isElement = true;
                return "grayScaleEffect";
            } else if (var is JitterEffectElement) {
                isElement = true;
                return "jitterEffect";
            } else if (var is LayerElement) {
                isElement = true;
                return "layer";
            } else if (var is SphereEffectElement) {
                isElement = true;
                return "sphereEffect";
            } else if (var is SwirlEffectElement) {
                isElement = true;
                return "swirlEffect";
            } else if (var is TimeWarpEffectElement) {
                isElement = true;
                return "timeWarpEffect";
            } else if (var is UnderWaterEffectElement) {
                isElement = true;
                return "underWaterEffect";
            } else if (var is WaterEffectElement) {
                isElement = true;
                return "waterEffect";
            } else if (var is RoundRectangleElement) {
                isElement = true;
                return "roundRect";
            } else if (var is RoundRectangleBorderElement) {
                isElement = true;
                return "roundRectBorder";
            } else if (var is PenElement) {
                isElement = false;
                return "pen";
            } else if (var is BrushElement) {
                isElement = false;
                return "brush";
            } else if (var is NumberElement) {
                isElement = false;
                return "number";
            } else if (var is ColorElement) {
                isElement = false;
                return "color";
            } else if (var is BoneElement) {
                isElement = false;
                return "bone";
            } else if (var is FeedbackElement) {
                isElement = false;
                return "feedback";
            } else if (var is RigidElement) {
                isElement = false;
                return "rigid";
            } else if (var is RopeElement) {
                isElement = false;
                return "rope";
            } else {
                return null;
            }
        }

        /// <summary>
        /// Builds a new instance for a key produced by ElementTypeName, using each type's
        /// parameterless constructor, so no settings of the object the key came from carry over.
        /// isElement is only ever set to true here. For pen through rope it is left as passed in,
        /// so a caller that needs false must set it first, as CreateNewOfSameHelper does by calling
        /// ElementTypeName beforehand.
        /// </summary>
        public static IVariable CreateElement(string typeName, ref bool isElement) {
            // Every case either assigns a new object or throws, so the null here is never
            // returned.
            IVariable variable = null;
            // A switch on a string compares ordinally and case-sensitively; a null typeName
            // matches no label and goes to default.
            switch (typeName) {
                // Each element case creates the object and sets isElement to true, mirroring the
                // branch in ElementTypeName that produced the key.
                case "rect":
                    variable = new RectangleElement();
                    isElement = true;
                    break;
                case "rectBorder":
                    variable = new RectangleBorderElement();
                    isElement = true;
                    break;
                case "ellipse":
                    variable = new EllipseElement();
                    isElement = true;
                    break;
                case "ellipseBorder":
                    variable = new EllipseBorderElement();
                    isElement = true;
                    break;
                case "line":
                    variable = new LineElement();
                    isElement = true;
                    break;
                case "curve":
                    variable = new CurveElement();
                    isElement = true;
                    break;
                case "curveBorder":
                    variable = new CurveBorderElement();
                    isElement = true;
                    break;
                // "openCurve" is camel case, matching the key returned for OpenCurveElement.
                case "openCurve":
                    variable = new OpenCurveElement();
                    isElement = true;
                    break;
                case "polygon":
                    variable = new PolygonElement();
                    isElement = true;
                    break;
                case "polygonBorder":
                    variable = new PolygonBorderElement();
                    isElement = true;
                    break;
                case "bitmap":
                    variable = new BitmapElement();
                    isElement = true;
                    break;
                case "text":
                    variable = new TextElement();
                    isElement = true;
                    break;
                case "textBorder":
                    variable = new TextBorderElement();
                    isElement = true;
                    break;
                case "image":
                    variable = new ImageElement();
                    isElement = true;
                    break;
                case "absolute":
                    variable = new AbsoluteElement();
                    isElement = true;
                    break;
                case "colorTransform":
                    variable = new ColorTransformElement();
                    isElement = true;
                    break;
                case "deform":
                    variable = new DeformElement();
                    isElement = true;
                    break;
                // Alias: "grayScale" and "grayScaleEffect" both create a GrayScaleElement. Only
                // the latter comes back from ElementTypeName, so an object created through this
                // alias is reported as "grayScaleEffect" afterwards.
                case "grayScale":
                    variable = new GrayScaleElement();
                    isElement = true;
                    break;
                case "matrix":
                    variable = new MatrixElement();
                    isElement = true;
                    break;
                case "clip":
                    variable = new ClipElement();
                    isElement = true;
                    break;
                case "gradientBrush":
                    variable = new GradientBrushElement();
                    isElement = true;
                    break;
                case "point":
                    variable = new PointElement();
                    isElement = true;
                    break;
                case "recursive":
                    variable = new RecursiveElement();
                    isElement = true;
                    break;
                case "revolve":
                    variable = new RevolveElement();
                    isElement = true;
                    break;
                case "repeat":
                    variable = new RepeatElement();
                    isElement = true;
                    break;
                case "emitter":
                    variable = new EmitterElement();
                    isElement = true;
                    break;
                case "stroke":
                    variable = new StrokeElement();
                    isElement = true;
                    break;
                case "switch":
                    variable = new SwitchElement();
                    isElement = true;
                    break;
                case "design":
                    variable = new DesignElement();
                    isElement = true;
                    break;
                case "tag":
                    variable = new TagElement();
                    isElement = true;
                    break;
                case "tagFilter":
                    variable = new TagFilterElement();
                    isElement = true;
                    break;
                case "view":
                    variable = new ViewElement();
                    isElement = true;
                    break;
                case "visibility":
                    variable = new VisibilityElement();
                    isElement = true;
                    break;
                case "skew":
                    variable = new SkewElement();
                    isElement = true;
                    break;
                // Lower-case "zorder", matching the key ElementTypeName returns for ZOrderElement.
                case "zorder":
                    variable = new ZOrderElement();
                    isElement = true;
                    break;
                case "blurEffect":
                    variable = new BlurEffectElement();
                    isElement = true;
                    break;
                // Second label for GrayScaleElement, and the one ElementTypeName returns.
                case "grayScaleEffect":
                    variable = new GrayScaleElement();
                    isElement = true;
                    break;
                case "jitterEffect":
                    variable = new JitterEffectElement();
                    isElement = true;
                    break;
                case "layer":
                    variable = new LayerElement();
                    isElement = true;
                    break;
                case "sphereEffect":
                    variable = new SphereEffectElement();
                    isElement = true;
                    break;
                case "swirlEffect":
                    variable = new SwirlEffectElement();
                    isElement = true;
                    break;
                case "timeWarpEffect":
                    variable = new TimeWarpEffectElement();
                    isElement = true;
                    break;
                case "underWaterEffect":
                    variable = new UnderWaterEffectElement();
                    isElement = true;
                    break;
                case "waterEffect":
                    variable = new WaterEffectElement();
                    isElement = true;
                    break;
                // The round-rectangle keys are the last ones that set isElement to true.
                case "roundRect":
                    variable = new RoundRectangleElement();
                    isElement = true;
                    break;
                case "roundRectBorder":
                    variable = new RoundRectangleBorderElement();
                    isElement = true;
                    break;
                // Non-element keys: the instance is built but isElement is not written, so it
                // stays at its incoming value.
                case "pen":
                    variable = new PenElement();
                    break;
                case "brush":
                    variable = new BrushElement();
                    break;
                case "number":
                    variable = new NumberElement();
                    break;
                case "color":
                    variable = new ColorElement();
                    break;
                case "bone":
                    variable = new BoneElement();
                    break;
                case "feedback":
                    variable = new FeedbackElement();
                    break;
                case "rigid":
                    variable = new RigidElement();
                    break;
                case "rope":
                    variable = new RopeElement();
                    break;
                // Any other key, such as null, an empty string or a key whose letter case differs
                // like "Rect", throws a plain Exception instead of returning null.
                default:
                    throw new Exception("Unsupported element");
            }
            // Always a new instance at this point, since every case that reaches here has assigned
            // one.
            return variable;
        }
    }
}
