namespace IxlaNex.GameLib.Events
{
    /// <summary>
    /// A figure's collision event, kept in its own Collision element: when active, each figure it
    /// touches (the key) switches to the figure given as the value.
    /// </summary>
    public class Collision : EventFigure
    {
        public Collision()
            : base("Collision")
        {
        }
    }
}
