/*
 * Abstract base for exporters: features are added one at a time, then written out to a named file
 * or to a stream.
 */
using System.IO;
using API.Globals;
using System.Windows;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    abstract class FeaturesExporter
    {

        public abstract void AddFeature(APIFeatureBase featureToAdd);

        public abstract void WriteExportedData(string filename);

        public abstract void WriteExportedData(Stream stream);

    }
}
