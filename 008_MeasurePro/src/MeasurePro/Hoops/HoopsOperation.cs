namespace MeasurePro.Hoops
{
   /// <summary>
   /// This file defines the type of tree operations.
   /// </summary>
    public enum HoopsOperation
    {
        /// <summary>
        /// Tree operations carried out on HOOPS items.
        /// </summary>
        Delete,
        Hide,
        Show,
        Export,
        ChangeColor,
        Rename,
        UpdateFrame
    }
}
