/*
 * Declares handler delegates that take a sender plus typed arguments. They cover additions of
 * features, points, point clouds and relationships, as well as feature edits, selection on the
 * viz, tree item deletion and renaming, and data-change task updates.
 */
using System.Collections.Concurrent;

using API.Globals;
using MeasurePro.Models.IxdaVia;
using RapidScanInterfaceCSharpWrapper;

namespace MeasurePro.Models
{
    public delegate void FeatureAddedDelegate(object sender, FeatureAddedEventArgs e);
    public delegate void FeatureEditedDelegate(object sender, FeatureEditedEventArgs e);
    public delegate void FeatureSelectedOnVizDelegate(object sender, FeatureSelectedOnVizEventArgs e);
    public delegate void PointFeatureAddedDelegate(object sender, PointFeatureAddedEventArgs e);
    public delegate void PointCloudAddedDelegate(object sender, PointCloudAddedEventArgs e);
    public delegate void RelationshipAddedDelegate(object sender, RelationshipAddedEventArgs e);
    public delegate void TreeItemDeletedDelegate(object sender, ItemDeletedEventArgs e);
    public delegate void TreeItemRenamedDelegate(object sender, ItemRenamedEventArgs e);
    public delegate void DataModifiedTaskUpdateDelegate(object sender, DataModifiedTaskUpdateArgs e);

    /// <summary>
    /// Has no access modifier, so it is internal to its assembly; its three values are zero, one
    /// and two.
    /// </summary>
    enum FeatureTypeSelection
    {
        Default,
        Surface,
        Details
    };
}
