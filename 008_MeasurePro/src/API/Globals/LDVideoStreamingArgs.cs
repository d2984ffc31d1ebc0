/*
 * Packages one image buffer with its width and height. The parameterless constructor leaves the
 * buffer null and uses fixed default dimensions. The three-argument constructor stores whatever
 * DeepCopyAClass.DeepClone returns for the given bytes.
 */
using MeasurePro;
using MeasurePro.Utilities.ErrorHandle;
using System;
using static API.Globals.Constants;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace API.Globals
{
    public class LDVideoStreamingArgs
    {
        #region Public Properties 

        public byte[] ByteArray { get; set; }
        public uint ImageWidth { get; set; }
        public uint ImageHeight { get; set; }

        #endregion

        #region Constructors 

        public LDVideoStreamingArgs()
        {
            try
            {
                ByteArray = null;
                ImageWidth = 1632u;
                ImageHeight = 1232u;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        public LDVideoStreamingArgs(byte[] byteArray, uint imageWidth, uint imageHeight)
        {
            try
            {
                // A null byteArray throws here before any property is set. If the handler returns,
                // the object keeps ByteArray null and both dimensions at 0.
                ByteArray = new byte[byteArray.Length];
                ByteArray = DeepCopyAClass.DeepClone(byteArray);
                ImageWidth = imageWidth;
                ImageHeight = imageHeight;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        #endregion
    }
}
