/*
 * Registers the expression functions that a document's calculator can use into a FunctionSet. A
 * static array of function objects built without any document is passed to AddSharedFunctions on
 * the first call only, and the field is then cleared, so later calls skip it. Every call then
 * creates a fresh group of function objects, most of them built with the given document, and adds
 * them one at a time.
 */
using ExpressionLib;

namespace IxlaNex
{
    public class AddFunctionsHelper
    {
        /// <summary>
        /// Built once, when the class is first used. None of these objects receives a document, so
        /// one set can be handed over as shared functions instead of being rebuilt on each call.
        /// AddFunctions is the only reader of this array.
        /// </summary>
        private static ISharedFunction[] m_functions = new ISharedFunction[]
        {
            new AbsFunction(),
            new AcosFunction(),
            new AlphaFunction(),
            new AndFunction(),
            new AngleFunction(),
            new AngleBetweenFunction(),
            new AddFunction(),
            new AsinFunction(),
            new AtanFunction(),
            new AvgFunction(),
            new BetweenFunction(),
            new BlendFunction(),
            new BlueFunction(),
            new BoneFunction(),
            new BrighterFunction(),
            new CeilFunction(),
            new ClosestFunction(),
            new ClusterFunction(),
            new ClusterMixFunction(),
            new ColorFunction(),
            new ColorTransformFunction(),
            new CosFunction(),
            new CountFunction(),
            new CurveRegionFunction(),
            new CurveControlFunction(),
            new DarkerFunction(),
            new DeformFunction(),
            new DeformInvTransformFunction(),
            new DivideFunction(),
            new DotProductFunction(),
            new EllipseRegionFunction(),
            new EqualFunction(),
            new ExcludeFunction(),
            new ExpFunction(),
            new FloorFunction(),
            new ForEachFunction(),
            new FollowPathFunction(),
            new FrameFunction(),
            new GreenFunction(),
            new IfFunction(),
            new InfiniteRegion(),
            new InvTransformFunction(),
            new InvTransformVectorFunction(),
            new InsideFunction(),
            new IntersectFunction(),
            new IsInsideFunction(),
            new IsLeftLargeSideFunction(),
            new HeightFunction(),
            new LengthFunction(),
            new LessFunction(),
            new LessOrEqualFunction(),
            new LinearFadeFunction(),
            new LoopFunction(),
            new LogFunction(),
            new MatrixFunction(),
            new MaxFunction(),
            new MinFunction(),
            new ModFunction(),
            new MoreFunction(),
            new MoreOrEqualFunction(),
            new MorphFunction(),
            new MoveFunction(),
            new MultiplyFunction(),
            new NormalFunction(),
            new NotEqualFunction(),
            new NotFunction(),
            new NumberCollectionFunction(),
            new OrFunction(),
            new PenFunction(),
            new PIFunction(),
            new PowerFunction(),
            new PointCollectionFunction(),
            new PointFunction(),
            new PointVariablesFunction(),
            new PolarPointFunction(),
            new PolygonRegionFunction(),
            new PolygonShapeRegionFunction(),
            new PosFunction(),
            new RotateFunction(),
            new RandomFunction(),
            new RectangleFunction(),
            new RectanglePoints(),
            new RectangleRegionFunction(),
            new RedFunction(),
            new RegionFunction(),
            new ScaleFunction(),
            new SizeFunction(),
            new SinFunction(),
            new SolidBrushFunction(),
            new SpiralFunction(),
            new SqrtFunction(),
            new SubtractFunction(),
            new SkewInvTransformFunction(),
            new SwitchSelect(),
            new TanFunction(),
            new TextAdd(),
            new TransformFunction(),
            new TransformVectorFunction(),
            new UnionFunction(),
            new VectorFunction(),
            new WidthFunction(),
            new XFunction(),
            new YFunction()
        };

        /// <summary>
        /// Both arguments are used without a null check: functions is called at once, and doc is
        /// passed to most of the per-document constructors below.
        /// </summary>
        public static void AddFunctions(FunctionSet functions, QuarinoDocument doc)
        {
            // Only the first FunctionSet passed in, for any document, reaches this block. Clearing
            // the field on the line after the hand-over is what keeps the block from running
            // again. Any later FunctionSet receives only the objects created below.
            if (m_functions != null)
            {
                functions.AddSharedFunctions(m_functions);
                m_functions = null;
            }

            // These are created anew on every call and bound to this document. The webcam function
            // is the one entry in this group that is constructed without it.
            functions.Add(new TimeFunction(doc));
            functions.Add(new WebcamFunction());
            functions.Add(new DocTransform(doc));
            functions.Add(new DeltaMousePosFunction(doc));
            functions.Add(new DeltaTimeFunction(doc));
            functions.Add(new TurnKeyFunction(doc));
            functions.Add(new UpDownKeyFunction(doc));
            functions.Add(new MousePosFunction(doc));
            functions.Add(new LeftMouseButtonFunction(doc));
            functions.Add(new RightMouseButtonFunction(doc));
            functions.Add(new MiddleMouseButtonFunction(doc));
        }
    }
}
