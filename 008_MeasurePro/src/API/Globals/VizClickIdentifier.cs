namespace API.Globals
{
    // Used to identify mouse input
    public enum VizClickIdentifier
    {
        /// <summary>
        /// None is the default value, so an unset identifier means no click.
        /// </summary>
        None,
        RightClick,
        LeftClick,
        DoubleClick
    }
}
