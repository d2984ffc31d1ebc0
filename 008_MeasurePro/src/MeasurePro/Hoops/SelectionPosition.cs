namespace MeasurePro.Hoops
{
    /// <summary>
    /// One stroke position of the ellipse area selection: window centre (x, y) and the radii of the
    /// selection ellipse around it (xMultiplier, yMultiplier), queued by SelectAreaEllipseOperImpl.
    /// </summary>
    public struct SelectionPosition
    {
        public float x;
        public float y;
        public float xMultiplier;
        public float yMultiplier;

        public SelectionPosition(float x, float y, float xMultiplier, float yMultiplier)
        {
            this.x = x;
            this.y = y;
            this.xMultiplier = xMultiplier;
            this.yMultiplier = yMultiplier;
        }
    }
}
