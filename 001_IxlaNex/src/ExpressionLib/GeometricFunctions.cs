/*
 * Implements named expression functions for blending point sets, building colors and regions,
 * cosine, counting, deforming points and regions, mouse and time deltas, division, dot products,
 * following a curved path, numeric equality and subtracting regions. The classes expose a Name, a
 * Documentation usage string and two evaluation entry points. Run(object[]) receives argument
 * values that are already computed. The explicit IIntelligenceFunction.Run receives
 * ExpressionTreeNode arguments and computes each one itself through Calc(calc, relative, this), so
 * it controls when, and how often, an argument is evaluated. DeltaMousePosFunction and
 * DeltaTimeFunction take a QuarinoDocument in their constructors and keep references taken from
 * it.
 */
using System;
using ExpressionLib;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;
using CrossLib;
using SvenLib;

namespace ExpressionLib
{                
    #region ClusterMix
    

    /// <summary>
    /// Blends several point collections into one, point by point: the first argument is the
    /// reference set and every later argument is a candidate set of the same layout.
    /// </summary>
    public class ClusterMixFunction : ISharedFunction, ICompability, IIntelligenceFunction, IFunction
    {
        #region IFunction Members
        public string Name{
            get{
                return "ClusterMix";
            }
        }

        /// <summary>
        /// For each index i, averages the candidate points that moved away from orig[i] and keeps
        /// orig[i] when none moved. Example: orig[i]=(0,0) with candidates (0,0), (2,4) and (4,0)
        /// skips the first and gives ((2+4)/2, (4+0)/2) = (3,2). The result always has exactly
        /// orig.Count points.
        /// </summary>
        public object Run(object[] @params)
        {
            PointCollection orig = (PointCollection)@params[0];
            PointCollection result = new PointCollection();
            for (int i = 0; i < orig.Count; i++){
                double x = 0;
                double y = 0;
                PointF basePoint = orig[i];
                int n = 0; 
                // Starts at 1 because @params[0] is the reference set. Each candidate collection
                // must have at least orig.Count points, or current[i] fails.
                for (int j = 1; j < @params.Length; j++){
                    PointCollection current = (PointCollection)@params[j];                
                    PointF p = current[i];
                    // A point counts as changed when it differs by more than 0.01 on either axis,
                    // so tiny float drift is treated as unchanged.
                    if (Math.Abs(p.X - basePoint.X) > 0.01 ||
                        Math.Abs(p.Y - basePoint.Y) > 0.01){
                        x += p.X;
                        y += p.Y;
                        n++;
                    }
                }
                // n is zero when there are no candidate arguments or none moved, which also guards
                // the division below.
                if (n > 0){                    
                    PointF newp = new PointF((float)x/n, (float)y/n);                                    
                    result.AddPoint(newp);
                }
                else
                {
                    result.AddPoint(basePoint);
                }
            }
            return result;
        }

        public string Documentation{
            get{
                return "ClusterMix(originalPoints;points1;points2;...)\r\nPicks average points that are changed, else original points.";
            }
        }

        #endregion

        #region ICompability Members

        public int Version {
            get {
                return 17;
            }
        }

        #endregion
        #region IIntelligenceFunction Members

        /// <summary>
        /// Same averaging as Run(object[]), with the arguments evaluated through the expression
        /// tree.
        /// </summary>
        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            PointCollection orig = (PointCollection)@params[0].Calc(calc, relative, this);
            PointCollection result = new PointCollection();
            for (int i = 0; i < orig.Count; i++){
                double x = 0;
                double y = 0;
                PointF basePoint = orig[i];
                int n = 0; 
                for (int j = 1; j < @params.Length; j++){
                    // The candidate node is recalculated inside the point loop, so each candidate
                    // expression is evaluated once for every point of orig, not once per call.
                    object v1 = @params[j].Calc(calc, relative, this);
                    PointCollection current = (PointCollection)v1;                
                    PointF p = current[i];
                    if (Math.Abs(p.X - basePoint.X) > 0.01 ||
                        Math.Abs(p.Y - basePoint.Y) > 0.01){
                        x += p.X;
                        y += p.Y;
                        n++;
                    }
                }
                if (n > 0){                    
                    PointF newp = new PointF((float)x/n, (float)y/n);                                    
                    result.AddPoint(newp);
                }
                else
                {
                    result.AddPoint(basePoint);
                }
            }
            return result;
        }

        #endregion
    }
    #endregion

    #region ColorFunction
    
    /// <summary>
    /// Builds a System.Drawing.Color from three, four or one numeric arguments, as listed in
    /// Documentation.
    /// </summary>
    public class ColorFunction : ISharedFunction, ICompability, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Name{
            get{
                return "Color";
            }
        }

        public object Run(object[] @params)
        {
            // Three arguments are red, green and blue with full alpha; four are alpha, red, green,
            // blue. Color.FromArgb throws ArgumentException when a component is outside 0 to 255.
            if (@params.Length == 3){
                return Color.FromArgb(Convert.ToInt32(@params[0]), 
                    Convert.ToInt32(@params[1]), Convert.ToInt32(@params[2]));
            }else if(@params.Length == 4){
                return Color.FromArgb(Convert.ToInt32(@params[0]), Convert.ToInt32(@params[1]), 
                    Convert.ToInt32(@params[2]), Convert.ToInt32(@params[3]));
          }else if(@params.Length == 1){
             // A single packed ARGB value is read as unsigned so values above int.MaxValue are
             // accepted, then reinterpreted as int; for example 4278190080 becomes -16777216,
             // which FromArgb takes as opaque black.
             return Color.FromArgb((int)Convert.ToUInt32(@params[0]));
         }    
            // Any other argument count gives null on this path.
            return null;
        }

        public string Documentation{
            get{
                return "Color(r;g;b)\r\nColor(a;r;g;b)\r\nColor(argb)";
            }
        }

        #endregion

        #region ICompability Members

        public int Version {
            get {
                return 17;
            }
        }

        #endregion
        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            if (@params.Length == 3){
                return Color.FromArgb(Convert.ToInt32(@params[0].Calc(calc, relative , this)), 
                    Convert.ToInt32(@params[1].Calc(calc, relative , this)), 
                    Convert.ToInt32(@params[2].Calc(calc, relative , this)));
            }else if(@params.Length == 4){
                return Color.FromArgb(Convert.ToInt32(@params[0].Calc(calc, relative , this)), 
                    Convert.ToInt32(@params[1].Calc(calc, relative , this)), 
                    Convert.ToInt32(@params[2].Calc(calc, relative , this)), Convert.ToInt32(@params[3].Calc(calc, relative , this)));
            }else{
                return Color.FromArgb((int)Convert.ToUInt32(@params[0].Calc(calc, relative , this)));
            }
        }

        #endregion
    }
    #endregion

    #region CosFunction
    
    public class CosFunction : ISharedFunction, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Name{
            get{
                return "Cos";
            }
        }

        public object Run(object[] @params)
        {
            return Math.Cos(Convert.ToDouble(@params[0]));            
        }

        public string Documentation{
            get{
                return "Cos(angle)";
            }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return Math.Cos(Convert.ToDouble(@params[0].Calc(calc, relative , this)));            
        }
        #endregion
    }
    #endregion

    #region CountFunction
    
    public class CountFunction : ISharedFunction, ICompability, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Documentation{
            get{
                return  "Count(points)   - Then number of points in point collection.";
            }
        }

        public string Name{
            get{
                return "Count";
            }
        }

        public object Run(object[] @params)
        {
            // Returns the boxed int count; the argument must be a PointCollection or the cast
            // throws.
            return ((PointCollection)@params[0]).Count;
        }

        #endregion

        #region ICompability Members

        public int Version {
            get {
                return 17;
            }
        }

        #endregion
        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return ((PointCollection)@params[0].Calc(calc, relative, this)).Count;
        }

        #endregion
    }
    #endregion
  
    #region CurveControlFunction
    
    public partial class CurveControlFunction : ISharedFunction, ICompability, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        /// <summary>
        /// The usage string fixes the argument order expected by callers: points, the current
        /// control points, the original control points, then a distance.
        /// </summary>
        public string Documentation{
            get{
                return "CurveControl(points;controlPoints;originalControlPoints;controlDistance)";
            }
        }

        public string Name{
            get{
                return "CurveControl";
            }
        }

        #endregion

        #region ICompability Members

        public int Version {
            get {
                return 17;
            }
        }

        #endregion
    }
    #endregion

    #region CurveRegionFunction
    
    public class CurveRegionFunction : ISharedFunction, ICompability, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Name{
            get{
                return "CurveRegion";
            }
        }

        /// <summary>
        /// Turns a point collection into a Region bounded by a closed curve through the points, in
        /// their order.
        /// </summary>
        public object Run(object[] @params)
        {
            PointCollection points = (PointCollection)@params[0];
            GraphicsPath p = new GraphicsPath();
            // AddClosedCurve draws a closed cardinal spline, so the outline passes through every
            // point and bends between them rather than joining them with straight edges.
            p.AddClosedCurve(points.GetPoints());
            Region reg = new Region(p);
            return reg;
        }

        public string Documentation{
            get{
                return "CurveRegion(points)        -   Creates curve region by points."; 
            }
        }

        #endregion

        #region ICompability Members

        public int Version {
            get {
                return 17;
            }
        }

        #endregion
        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            PointCollection points = (PointCollection)@params[0].Calc(calc, relative, this);
            GraphicsPath p = new GraphicsPath();
            p.AddClosedCurve(points.GetPoints());
            Region reg = new Region(p);
            return reg;
        }

        #endregion
    }
    #endregion
         
             
  


    #region DeformFunction

    /// <summary>
    /// Deforms a point collection by mapping the given base points onto the given control points
    /// through a DeformElement.
    /// </summary>
    public class DeformFunction : IIntelligenceFunction, IFunction, ISharedFunction, ICompability, IVariableReferencePropertyUsage
    {
        #region IFunction Members

        public string Name
        {
            get { return "Deform"; }
        }

        public string Documentation
        {
            get { return @"Deform(points;basePoints;controlPoints)"; }
        }

        /// <summary>
        /// The precomputed-argument entry point produces null; a deformed result comes only from
        /// the expression-tree path below.
        /// </summary>
        public object Run(object[] @params)
        {
            return null;
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {

            // The first argument is checked before the others are evaluated, so base and control
            // points are computed only for a PointCollection input.
            object ob = @params[0].Calc(calc, relative, this);
            
            if(ob is PointCollection){
                PointCollection pc = (PointCollection)ob;
                // The transform works on the array from GetPoints, and the result is read back
                // from that same array and wrapped in a new PointCollection.
                PointF[] points = pc.GetPoints();
                PointCollection baseP = (PointCollection)@params[1].Calc(calc, relative, this);
                PointCollection controlP = (PointCollection)@params[2].Calc(calc, relative, this);

                // A fresh DeformElement is built on every call from the base and control sets, so
                // nothing is carried over between evaluations.
                DeformElement elem = new DeformElement();                
                elem.BasePoints = baseP;
                elem.ControlPoints = controlP;
                elem.TransformPoints(points);                                
                return new PointCollection(points);
            }else{
                // Any other input type is rejected, with the node's Value text in the message.
                throw new Exception("Illegal parameter: '" + (@params[0].Value) + "'");
            }
        }
        #endregion



        #region ICompability Members

        public int Version
        {
            get { return 21; }
        }

        #endregion

        #region IVariableReferencePropertyUsage Members

        /// <summary>
        /// Reports no dependent properties for any type.
        /// </summary>
        public string[] GetDependices(Type type)
        {
            return null;
        }

        #endregion
    }
    #endregion

    #region DeformInvTransformFunction

    /// <summary>
    /// Applies an existing DeformElement, given as the second argument, to a single point, a point
    /// collection or a region, and returns a value of the same kind.
    /// </summary>
    public class DeformInvTransformFunction : IIntelligenceFunction, IFunction, ISharedFunction, ICompability, IVariableReferencePropertyUsage
    {
        #region IFunction Members

        public string Name
        {
            get { return "DeformInvTransform"; }
        }

        public string Documentation
        {
            get { return "DeformInvTransform(pos;deform)\r\nDeformInvTransform(points;deform)\r\nDeformInvTransform(region;deform)"; }
        }

        public object Run(object[] @params)
        {
            return null;
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            // The first argument's runtime type picks the branch. The deform argument is evaluated
            // only after a supported type is found.
            object firstParam = @params[0].Calc(calc, relative, this);
            if(firstParam is PointF){
                PointF p = (PointF)firstParam;              
                DeformElement deform = (DeformElement)@params[1].Calc(calc, relative, this);
                // A single point is wrapped in a one-element array so the same array-based
                // TransformPoints call serves points and collections; the result is read back from
                // parr[0].
                PointF[] parr = new PointF[]{p};
                deform.TransformPoints(parr);
                return parr[0];
            }else if(firstParam is PointCollection){                
                PointCollection pc = (PointCollection)firstParam;
                PointF[] points = pc.GetPoints();
                DeformElement deform = (DeformElement)@params[1].Calc(calc, relative, this);
                deform.TransformPoints(points);
                return new PointCollection(points);
            }else if(firstParam is Region){                
                // For a region, the first argument's expression is read again through
                // CrossShape.FromExpression to get polygon outlines. The Region value computed
                // above is used only for the type test.
                CrossShape cs = CrossShape.FromExpression(@params[0], calc, relative);                                
                DeformElement deform = (DeformElement)@params[1].Calc(calc, relative, this);
                PointF[][] points = cs.GetPolygons();
                // GetLength(0) on the jagged array is its number of polygons; each polygon is
                // transformed in place before the path is built.
                int len = points.GetLength(0);
                    int i;
                      
                for(i = 0; i < len; i++){
                    deform.TransformPoints(points[i]);
                }
                // FillMode.Alternate fills by the even-odd rule, so a polygon lying inside another
                // becomes a hole in the resulting region.
                GraphicsPath gp = new GraphicsPath(FillMode.Alternate);
                for(int k = 0; k < len; k++){
                    gp.AddPolygon(points[k]);
                }
                Region reg = new Region(gp);
                return reg;
            }else{
                throw new Exception("Illegal parameter: '" + (@params[0].Value) + "'");
            }
        }
        #endregion

        #region IVariableReferencePropertyUsage Members

        /// <summary>
        /// Tells callers that, for a DeformElement argument, the result depends on its BasePoints
        /// and ControlPoints properties; for any other type it reports nothing.
        /// </summary>
        public string[] GetDependices(Type type)
        {
            if(type == typeof(DeformElement)){
                return new string[]{"BasePoints", "ControlPoints"};
            }
            return null;
        }

        #endregion

        #region ICompability Members

        public int Version
        {
            get { return 21; }
        }

        #endregion
    }
    #endregion

    #region DeltaMousePosFunction

    public partial class DeltaMousePosFunction : IRandomFunction, ICompability, IIntelligenceFunction, IFunction
    {

        /// <summary>
        /// The document's control, taken in the constructor.
        /// </summary>
        System.Windows.Forms.Control m_control;
        PointF m_oldPos;

        #region IFunction Members

        public string Documentation
        {
            get { return "DeltaMousePos()   - Returns the movement of mouse"; }
        }

        public string Name
        {
            get { return "DeltaMousePos"; }
        }

        public object Run(object[] @params)
        {
            return MousePos() ; 
        }

        bool m_posSet = false;
        /// <summary>
        /// Stays null when the document's time server does not implement IChangeTimeServer.
        /// </summary>
        private IChangeTimeServer m_timeServer;
        private long m_lastTime;
        private PointF m_delta;

        #endregion

        #region IIntelligenceFunction Members

        /// <summary>
        /// Takes the control and, when available, the change-aware time server from the document at
        /// construction.
        /// </summary>
        public DeltaMousePosFunction(QuarinoDocument doc)
        {
            m_control = doc.Control;
            if(doc.TimeServer is IChangeTimeServer){
                m_timeServer = (IChangeTimeServer)doc.TimeServer;
            }
        }

        #endregion

        #region ICompability Members

        public int Version
        {
            get { return 17; }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {            
            // Both entry points ignore their arguments and return MousePos().
            return MousePos() ;
        }

        #endregion
    }
    #endregion

    #region DeltaTimeFunction

    public class DeltaTimeFunction : IRandomFunction, ICompability, IIntelligenceFunction, IFunction
    {
        /// <summary>
        /// Null when the document's time server is not an IChangeTimeServer; Run then always
        /// returns 0.
        /// </summary>
        IChangeTimeServer m_server;
        #region IFunction Members

        public string Documentation
        {
            get { return @"DeltaTime() - Returns the difference in seconds from last drawing."; }            
        }

        public string Name
        {
            get { return "DeltaTime"; }
        }

        public object Run(object[] @params)
        {
            if(m_server == null){
                return 0;
            }
            double v = m_server.DeltaTime;
            // Negative deltas are clamped to 0, so the result is never negative.
            if(v < 0){
                return 0;
            }
            return v;
        }

        #endregion

        #region IIntelligenceFunction Members

        /// <summary>
        /// Keeps the time server only when it supports IChangeTimeServer; otherwise m_server stays
        /// null.
        /// </summary>
        public DeltaTimeFunction(QuarinoDocument doc)
        {
            if(doc.TimeServer is IChangeTimeServer){
                m_server = (IChangeTimeServer)doc.TimeServer;
            }
        }

        #endregion

        #region ICompability Members

        public int Version
        {
            get { return 17; }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            if(m_server == null){
                return 0;
            }
            double v = m_server.DeltaTime;
            if(v < 0){
                return 0;
            }
            return v;
        }

        #endregion
    }
    #endregion

    #region DivideFunction

    public class DivideFunction : ISharedFunction, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Documentation
        {
            get { return "Divide(a;b)     - Divides a with b."; }
        }

        public string Name
        {
            get { return "Divide"; }
        }

        public object Run(object[] @params)
        {
            // Uses double division, so a zero divisor does not throw: Divide(1;0) gives positive
            // infinity and Divide(0;0) gives NaN.
            return Convert.ToDouble(@params[0])/Convert.ToDouble(@params[1]);
        }
        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            return Convert.ToDouble(@params[0].Calc(calc, relative, this))/Convert.ToDouble(@params[1].Calc(calc, relative, this));            
        }

        #endregion
    }
    #endregion

    #region DotProductFunction
    public class DotProductFunction : ISharedFunction, ICompability, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Name
        {
            get { return "DotProduct"; }
        }

        public object Run(object[] @params)
        {
            // Both arguments must be boxed PointF values; the unboxing casts throw for any other
            // type.
            PointF p1 = (PointF)@params[0];
            PointF p2 = (PointF)@params[1];
            // Computed in float and returned as a boxed float, for example (1,2)·(3,4) = 1·3 + 2·4
            // = 11.
            return p1.X*p2.X + p1.Y*p2.Y;          
        }

        public string Documentation
        {
            get { return @"DotProduct(point1;point2)"; }
        }
        #endregion

        #region ICompability Members

        public int Version
        {
            get { return 17; }
        }

        #endregion
        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            PointF p1 = (PointF)@params[0].Calc(calc, relative, this);
            PointF p2 = (PointF)@params[1].Calc(calc, relative, this);
            return p1.X * p2.X + p1.Y * p2.Y;
        }

        #endregion
    }
    #endregion

    #region EllipseRegionFunction
    
    public class EllipseRegionFunction : ISharedFunction, ICompability, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Name{
            get{
                return "EllipseRegion";
            }
        }

        public object Run(object[] @params)
        {
            // The argument must be a boxed RectangleF; the ellipse is the one inscribed in that
            // rectangle.
            RectangleF rect = (RectangleF)@params[0];
            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(rect);
            Region p = new Region(gp);
            return p;
        }

        public string Documentation{
            get{
                return "EllipseRegion(rectangle)       -   Returns a region of ellipse rectangle.";
            }
        }

        #endregion

        #region ICompability Members

        public int Version {
            get {
                return 17
                    ;
            }
        }

        #endregion
        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            RectangleF rect = (RectangleF)@params[0].Calc (calc, relative, this);
            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(rect);
            Region p = new Region(gp);
            return p;
        }

        #endregion
    }
    #endregion

    #region FollowPathFunction

    /// <summary>
    /// Returns a point on a smooth curve through a point collection, with time t moving between the
    /// start and stop indices.
    /// </summary>
    public class FollowPathFunction : ISharedFunction, ICompability, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Documentation
        {
            get { return "FollowPath(points;startIndex;stopIndex;time)    - Returns a point at curve with time."; }
        }

        public string Name
        {
            get { return "FollowPath"; }
        }

        /// <summary>
        /// Worked example with 4 points, start 0, stop 4 and t 0.3: len is 4 and 0 + 4·0.3 = 1.2
        /// floors to index 1, index0 is 0, the neighbours are 2 and 3, and f is 0.2. The result is
        /// Catmull(points[0], points[1], points[2], points[3], 0.2).
        /// </summary>
        public object Run(object[] @params)
        {
            PointCollection points = (PointCollection)@params[0];
            int start  = Convert.ToInt32(@params[1]);
            int stop   = Convert.ToInt32(@params[2]);
            float t    = Convert.ToSingle(@params[3]);            
            int len = stop - start;
            // Wraps past the end of the collection. C# % keeps the sign of the dividend, so a
            // negative index lands in (-Count, 0] and a single addition of Count brings it into
            // range. An empty collection throws DivideByZeroException here.
            int index = (int)Math.Floor(start + len * t) % points.Count;            
            if(index < 0){
                index += points.Count;
            }

            // The index of the previous point, wrapped the same way so that index 0 picks the last
            // point.
            int index0  = (index - 1) % points.Count;
            if(index0 < 0){
                index0 += points.Count;
            }

            PointF p0 = points[index0];
            PointF p1 = points[index];
            PointF p2 = points[(index + 1) % points.Count];
            PointF p3 = points[(index + 2) % points.Count];

            // Float % also keeps the sign, so a negative t·len gives a negative fraction. Example:
            // t = -0.3 with len 4 gives index 2 and f = -0.2, and the four neighbours are passed
            // in reverse order with 0.2.
            float f = t * len % 1;
            if(f < 0){
                return Vecmath.Catmull(p3, p2, p1, p0, -f);
            }
            return Vecmath.Catmull(p0, p1, p2, p3, f);
        }

        #endregion

        #region ICompability Members

        public int Version {
            get {
                return 17;
            }
        }

        #endregion
        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            // Identical to Run(object[]), except that the four arguments are evaluated from the
            // expression tree.
            PointCollection points = (PointCollection)@params[0].Calc(calc, relative, this);
            int start  = Convert.ToInt32(@params[1].Calc(calc, relative, this));
            int stop   = Convert.ToInt32(@params[2].Calc(calc, relative, this));
            float t    = Convert.ToSingle(@params[3].Calc(calc, relative, this));           
            int len = stop - start;
            int index = (int)Math.Floor(start + len * t) % points.Count;            
            if(index < 0){
                index += points.Count;
            }

            int index0  = (index - 1) % points.Count;
            if(index0 < 0){
                index0 += points.Count;
            }

            PointF p0 = points[index0];
            PointF p1 = points[index];
            PointF p2 = points[(index + 1) % points.Count];
            PointF p3 = points[(index + 2) % points.Count];

            float f = t * len % 1;
            if(f < 0){
                return Vecmath.Catmull(p3, p2, p1, p0, -f);
            }
            return Vecmath.Catmull(p0, p1, p2, p3, f);
        }

        #endregion
    }
    #endregion

    #region EqualFunction
    
    public class EqualFunction : ISharedFunction, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Name{
            get{
                return "Equal";
            }
        }

        public object Run(object[] @params)
        {
            // Both sides are converted to double and compared exactly, so values that differ only
            // by rounding, such as 0.1+0.2 and 0.3, are not equal; the result is a boxed bool.
            return Convert.ToDouble(@params[0]) == Convert.ToDouble(@params[1]); 
        }

        public string Documentation{
            get{
                return "Equal(a;b)      - Returns true if a equals b.";
            }
        }

        #endregion

        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
             return Convert.ToDouble(@params[0].Calc(calc, relative, this)) ==
              Convert.ToDouble(@params[1].Calc(calc, relative, this));
        }

        #endregion
    }
    #endregion

    #region ExcludeFunction

    /// <summary>
    /// Subtracts every later region argument from the first one.
    /// </summary>
    public class ExcludeFunction : ISharedFunction, ICompability, IIntelligenceFunction, IFunction
    {
        #region IFunction Members

        public string Name{
            get{
                return "Exclude";
            }
        }

        public object Run(object[] @params)
        {
            Region r1 = (Region)@params[0];
            // Works on a clone, so the caller's first region is left unchanged. With a single
            // argument the result is just that copy.
            Region r2 = r1.Clone();
            for (int i = 1; i < @params.Length; i++) {
                Region curr = (Region)@params[i];
                // Each later region is removed in argument order; the regions passed in are only
                // read.
                r2.Exclude(curr);
            }
            return r2;
        }

        public string Documentation{
            get{
                return "Exclude(region1;region2;...)       -   Excludes regions from region1.";
            }
        }

        #endregion

        #region ICompability Members

        public int Version {
            get {
                return 17;
            }
        }

        #endregion
        #region IIntelligenceFunction Members

        object IIntelligenceFunction.Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            // Same subtraction as Run(object[]), with each region node evaluated once, in order,
            // as the loop reaches it.
            Region r1 = (Region)@params[0].Calc(calc, relative, this);
            Region r2 = r1.Clone();
            for (int i = 1, len = @params.Length; i < len; i++) {
                Region curr = (Region)@params[i].Calc(calc, relative, this);
                r2.Exclude(curr);
            }
            return r2;
        }

        #endregion
    }
    #endregion
}
