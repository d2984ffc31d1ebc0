namespace API.Globals
{
    // Used to denote the group type a tree node falls into
    public enum TreeGroupType
    {
        /// <summary>
        /// None marks a node that belongs to no group; the members after it are group header kinds.
        /// </summary>
        None,
        // Group header nodes
        AllGroup,
        PointCloudGroup,
        PointGroup,
        AlignnmentGroup,
        CADGroup,
        InstrumentGroup,
        FeatureGroup,
        GeneratedPathGroup,
        MeshGroup,
        ReportGroup,
        RelationshipGroup,
        ColorMapGroup,
        // A group that is walked even when it has no children
        Clear
    }
}
