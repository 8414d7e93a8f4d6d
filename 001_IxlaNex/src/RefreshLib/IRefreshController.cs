namespace RefreshLib
{
    /// <summary>
    /// Each object may implement IRefreshController class to refresh itself.
    /// </summary>
    public interface IRefreshController
    {
        /// <summary>
        /// Refreshes this object.
        /// </summary>
        void Refresh();
    }
}
