namespace API.Globals {
  // Contains all of the system defined window cursors. 
    // These can be found in the system's .cur files
    public enum WindowCursors {
        /// <summary>
        /// Default is 0, so an unset value selects the default cursor.
        /// </summary>
        Default,
        Pen,
        Cross,
    };
}
