namespace API.Globals
{
    /// <summary>
    /// This file defines a enum tree node visibility.
    /// </summary>
    public enum TreeNodeVisibility : ushort
    {
        /// <summary>
        /// Backed by ushort, with Show explicitly 0 so a default value means visible.
        /// </summary>
        Show=0,
        Hide=1,
    };

}
