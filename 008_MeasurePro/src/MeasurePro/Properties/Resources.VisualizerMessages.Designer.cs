namespace MeasurePro.Properties {
  public partial class Resources {
    
    public static string VizMeasureProIsDisabledDueToInvalidLicensePleasePlugInDongleOrPress {
      get {
        return ResourceManager.GetString("VizMeasureProIsDisabledDueToInvalidLicensePleasePlugInDongleOrPress", resourceCulture);
      }
    }
    
    public static string VizMessCalculatingNow {
      get {
        return ResourceManager.GetString("VizMessCalculatingNow", resourceCulture);
      }
    }
    
    public static string VizMessCreatingVirtualLevelPlane {
      get {
        return ResourceManager.GetString("VizMessCreatingVirtualLevelPlane", resourceCulture);
      }
    }
    
    public static string VizMessExtractingAllAvailableFeaturesNow {
      get {
        return ResourceManager.GetString("VizMessExtractingAllAvailableFeaturesNow", resourceCulture);
      }
    }
    
    public static string VizMessHoverMouseOverDesiredFeatureToHighlightAndRightClickOnTheFeatureToExtractIt {
      get {
        return ResourceManager.GetString("VizMessHoverMouseOverDesiredFeatureToHighlightAndRightClickOnTheFeatureToExtractIt", resourceCulture);
      }
    }
    
    public static string VizMessLicenseDondleUplugged1 {
      get {
        return ResourceManager.GetString("VizMessLicenseDondleUplugged1", resourceCulture);
      }
    }
    
    public static string VizMessLicenseDondleUplugged2 {
      get {
        return ResourceManager.GetString("VizMessLicenseDondleUplugged2", resourceCulture);
      }
    }
    
    public static string VizMessLicenseDondleUplugged3 {
      get {
        return ResourceManager.GetString("VizMessLicenseDondleUplugged3", resourceCulture);
      }
    }
    
    public static string VizMessLicenseDondleUplugged4 {
      get {
        return ResourceManager.GetString("VizMessLicenseDondleUplugged4", resourceCulture);
      }
    }
    
    public static string VizMessLineAndOriginPointCollectionCompletedCreatingPlaneFromVirtualLevel {
      get {
        return ResourceManager.GetString("VizMessLineAndOriginPointCollectionCompletedCreatingPlaneFromVirtualLevel", resourceCulture);
      }
    }
    
    public static string VizMessLinePointsCollected {
      get {
        return ResourceManager.GetString("VizMessLinePointsCollected", resourceCulture);
      }
    }
    
    public static string VizMessLinePointsCollecteds {
      get {
        return ResourceManager.GetString("VizMessLinePointsCollecteds", resourceCulture);
      }
    }
    
    public static string VizMessMeasuredPointsRemaining {
      get {
        return ResourceManager.GetString("VizMessMeasuredPointsRemaining", resourceCulture);
      }
    }
    
    public static string VizMessMoveCADText1 {
      get {
        return ResourceManager.GetString("VizMessMoveCADText1", resourceCulture);
      }
    }
    
    public static string VizMessMoveCADText2 {
      get {
        return ResourceManager.GetString("VizMessMoveCADText2", resourceCulture);
      }
    }
    
    public static string VizMessNominalAndMeasuredPointsCollectionCompletedCalculatingNow {
      get {
        return ResourceManager.GetString("VizMessNominalAndMeasuredPointsCollectionCompletedCalculatingNow", resourceCulture);
      }
    }
    
    public static string VizMessNominalPointsCompletedPleaseConnectAnInstrumentMoveTargetOnThePartAndMeasurePoint {
      get {
        return ResourceManager.GetString("VizMessNominalPointsCompletedPleaseConnectAnInstrumentMoveTargetOnThePartAndMeasurePoint", resourceCulture);
      }
    }
    
    public static string VizMessNominalPointsCompletedPleaseMoveTargetOnThePartAndMeasurePoints {
      get {
        return ResourceManager.GetString("VizMessNominalPointsCompletedPleaseMoveTargetOnThePartAndMeasurePoints", resourceCulture);
      }
    }
    
    public static string VizMessNominalPointsRemaining {
      get {
        return ResourceManager.GetString("VizMessNominalPointsRemaining", resourceCulture);
      }
    }
    
    public static string VizMessPickPointsOnADifferentSurfaceOfTheSameCAD {
      get {
        return ResourceManager.GetString("VizMessPickPointsOnADifferentSurfaceOfTheSameCAD", resourceCulture);
      }
    }
    
    public static string VizMessPlanePointsCollected {
      get {
        return ResourceManager.GetString("VizMessPlanePointsCollected", resourceCulture);
      }
    }
    
    public static string VizMessPleaseClickOKWhenYouAreDoneWithThePointCollectionForThePlaneThereShouldBeAtleast3Points {
      get {
        return ResourceManager.GetString("VizMessPleaseClickOKWhenYouAreDoneWithThePointCollectionForThePlaneThereShouldBeAtleast3Points", resourceCulture);
      }
    }
    
    public static string VizMessPleaseCollectThePointForTheOriginOfTheAlignment {
      get {
        return ResourceManager.GetString("VizMessPleaseCollectThePointForTheOriginOfTheAlignment", resourceCulture);
      }
    }
    
    public static string VizMessPleaseCollectThePointsForTheLine {
      get {
        return ResourceManager.GetString("VizMessPleaseCollectThePointsForTheLine", resourceCulture);
      }
    }
    
    public static string VizMessPleaseConnectAnInstrument {
      get {
        return ResourceManager.GetString("VizMessPleaseConnectAnInstrument", resourceCulture);
      }
    }
    
    public static string VizMessPleaseMoveTargetAndMeasureThePointsForTheLine {
      get {
        return ResourceManager.GetString("VizMessPleaseMoveTargetAndMeasureThePointsForTheLine", resourceCulture);
      }
    }
    
    public static string VizMessPleaseMoveTargetAndMeasureThePointsForThePlane {
      get {
        return ResourceManager.GetString("VizMessPleaseMoveTargetAndMeasureThePointsForThePlane", resourceCulture);
      }
    }
    
    public static string VizMessPleaseSelectCADToExtractAllFeatures {
      get {
        return ResourceManager.GetString("VizMessPleaseSelectCADToExtractAllFeatures", resourceCulture);
      }
    }
    
    public static string VizMessPointCollectionCompleted {
      get {
        return ResourceManager.GetString("VizMessPointCollectionCompleted", resourceCulture);
      }
    }
    
    public static string VizMessPointsRemaining {
      get {
        return ResourceManager.GetString("VizMessPointsRemaining", resourceCulture);
      }
    }
    
    public static string VizMessRecordingScript {
      get {
        return ResourceManager.GetString("VizMessRecordingScript", resourceCulture);
      }
    }
    
    public static string VizMessRightClickOnCADToExtractAndGeneratePath {
      get {
        return ResourceManager.GetString("VizMessRightClickOnCADToExtractAndGeneratePath", resourceCulture);
      }
    }
    
    public static string VizMessRightClickOnTheHighlightedFeatureToExtract {
      get {
        return ResourceManager.GetString("VizMessRightClickOnTheHighlightedFeatureToExtract", resourceCulture);
      }
    }
    
    public static string VizMessRunningScript {
      get {
        return ResourceManager.GetString("VizMessRunningScript", resourceCulture);
      }
    }
    
    public static string VizMessToStartPleasePickANominalPointFromCADRightClickOnDesiredPositionOnCADToPick {
      get {
        return ResourceManager.GetString("VizMessToStartPleasePickANominalPointFromCADRightClickOnDesiredPositionOnCADToPick", resourceCulture);
      }
    }
    
    public static string VizNoFeaturesWereExtracted {
      get {
        return ResourceManager.GetString("VizNoFeaturesWereExtracted", resourceCulture);
      }
    }
    
    public static string VizRightClickAnywhereOnCADToAnchorAPoint {
      get {
        return ResourceManager.GetString("VizRightClickAnywhereOnCADToAnchorAPoint", resourceCulture);
      }
    }
    
    public static string VizRightClickOnTheDisplayedFeatureToExtract {
      get {
        return ResourceManager.GetString("VizRightClickOnTheDisplayedFeatureToExtract", resourceCulture);
      }
    }
    
    public static string VizToBegin {
      get {
        return ResourceManager.GetString("VizToBegin", resourceCulture);
      }
    }
    
    public static string VizToUpdateLicense {
      get {
        return ResourceManager.GetString("VizToUpdateLicense", resourceCulture);
      }
    }
    
    public static string vProbe {
      get {
        return ResourceManager.GetString("vProbe", resourceCulture);
      }
    }
    
    public static string WarningCannotApplyOffset {
      get {
        return ResourceManager.GetString("WarningCannotApplyOffset", resourceCulture);
      }
    }
    
    public static string Width {
      get {
        return ResourceManager.GetString("Width", resourceCulture);
      }
    }
    
    public static string WireFrame {
      get {
        return ResourceManager.GetString("WireFrame", resourceCulture);
      }
    }
    
    public static string WirelessConfiguration {
      get {
        return ResourceManager.GetString("WirelessConfiguration", resourceCulture);
      }
    }
    
    public static string WorldFrame {
      get {
        return ResourceManager.GetString("WorldFrame", resourceCulture);
      }
    }
    
    public static string X {
      get {
        return ResourceManager.GetString("X", resourceCulture);
      }
    }
    
    public static string XAxis {
      get {
        return ResourceManager.GetString("XAxis", resourceCulture);
      }
    }
    
    public static string Y {
      get {
        return ResourceManager.GetString("Y", resourceCulture);
      }
    }
    
    public static string YAxis {
      get {
        return ResourceManager.GetString("YAxis", resourceCulture);
      }
    }
    
    public static string Z {
      get {
        return ResourceManager.GetString("Z", resourceCulture);
      }
    }
  }
}
