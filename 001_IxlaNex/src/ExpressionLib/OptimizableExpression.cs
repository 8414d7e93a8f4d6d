using System.ComponentModel;

namespace ExpressionLib
{
	/// <summary>
	/// All the derived classes should have one static public field per object showing which properties to send the changed events on update.
	/// <code>static public PropertyDependicy[] Properties;</code>
	/// </summary>
	public interface IOptimizable
	{
		/// <summary>
		/// Raised for each property listed in PropertyDependices when the object changes, so
		/// dependent expressions can be evaluated again.
		/// </summary>
		event PropertyChangedEventHandler PropertyChanged;
		PropertyDependicy[] PropertyDependices {get;}
	}

	public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs evt);
}
