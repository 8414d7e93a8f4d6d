using System.ComponentModel;
using System.Drawing.Drawing2D;
using ExpressionLib;

namespace IxlaNex
{
    /// <summary>
    /// Contains a shape that is defined by a collection of points.
    /// </summary>
    public abstract class PointShape : ICurve, IVariable, IOptimizable 
    {
        #region ICurve implementors
        /// <summary>
        /// Returns its curve type.
        /// </summary>
        public abstract CURVE_TYPE CurveType { get; }
        #endregion

        #region IVariable Support
		/// <summary>
		/// Returns a complete deep copy of this instance.
		/// </summary>
		/// <returns>A complete deep copy</returns>
		public abstract IVariable Copy();
        /// <summary>
        /// Copies the contents of another variable into this instance.
        /// </summary>
        /// <param name="var">The variable to copy from</param>
        public abstract void CopyFrom(IVariable var); 
        /// <summary>
        /// Gets or sets the name of this instance.
        /// </summary>
        public abstract string Name { get; set; }
        #endregion

        #region Public protected m_points
        /// <summary>
		/// Returns the points of this instance.
		/// </summary>
		/// <remarks>Used for serilization and deserialization. Never use it directly.</remarks>
		public PointCollection Points
		{
            get
            {
                // Returns the live collection, not a copy; changes to it bypass PropertyChanged.
                return m_points;
            }
			set
			{
                // The event fires before the field is replaced, so handlers still see the old
                // collection through Points.
                if(PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Points"));
				// Null is accepted and stored as is.
				m_points = value; 
			}
		}
        /// <summary>
		/// Returns the points of this instance.
		/// </summary>
		/// <remarks>Used for serilization and deserialization. Never use it directly.</remarks>
        [Browsable(false)]
		public PointCollection PointCollection
		{
			// Alias of Points sharing the same field, hidden from the property grid.
			get
            {
                return m_points;
            }
			set
			{
                // Raises the change under the name "Points", the same as the Points setter, so
                // listeners need watch only one name.
                if(PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Points"));
				m_points = value;
			}
		}
        /// <summary>
        /// Returns an array of actions supported by this instance.
        /// </summary>
        public virtual string[] GetActions()
        {
            // Subclasses overriding this may add actions; these two strings are the names callers
            // match on.
            return new string[]{MIRROR_HORIZONTAL_ACTION, MIRROR_VERTICAL_ACTION};
        }
        private const string MIRROR_HORIZONTAL_ACTION="Flip horizontal"; 
        private const string MIRROR_VERTICAL_ACTION="Flip vertical"; 
		#endregion

        #region PropertyChanged support
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event ExpressionLib.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the points on behalf of the given sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="evt">The event argument.</param>
        protected virtual void ProcessPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs evt)
        {
            // Always reports "Points" whatever property evt names, with the given sender rather
            // than this instance.
            if(PropertyChanged != null)
                PropertyChanged(sender, new System.ComponentModel.PropertyChangedEventArgs("Points"));
        }
        #endregion

        /// <summary>
        /// Returns all the properties that are affected by its children because of IOptimizable implementation.
        /// </summary>
        [Browsable(false)]
        public virtual PropertyDependicy[] PropertyDependices
        {
            // Null means no dependencies; callers must handle null rather than an empty array.
            get { return null; }
        }

        /// <summary>
        /// Protect field that contains its control points.
        /// </summary>
        protected PointCollection m_points = new PointCollection();

    }
}
