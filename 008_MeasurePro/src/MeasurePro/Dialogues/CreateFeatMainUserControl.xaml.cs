/*
 * Hosts the construct-by-features panel: a grid that holds one feature-specific sub-control at a
 * time, chosen first by feature type and then by submethod. Initialize takes a feature type,
 * publishes that type's submethod names to the view model, resets the submethod index to 0, puts
 * the type's default sub-control in the grid and attaches the submethod combo box handler.
 * SubMethodComboBox_SelectionChanged then swaps the grid content when another submethod is picked,
 * reading the feature type back from the view model rather than from this control. Every
 * sub-control is built around the same ConstructFeaturesViewModel instance that the second
 * constructor sets as this control's DataContext, so state moves between them through that view
 * model. PreviousUsedFeatureType lets a later Initialize call with None reopen the last type
 * shown, and the handler is detached when the control is unloaded.
 */
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CreateFeatMainUserControl.xaml
    /// </summary>
    public partial class CreateFeatMainUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Shared view model handed to every sub-control created here and, through the second
        /// constructor, used as the DataContext for the XAML bindings. It stays null when the
        /// parameterless constructor is used, and both Initialize and the selection handler
        /// dereference it, so it must be assigned before either of them runs.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        /// <summary>
        /// Feature type shown by the last Initialize call that got past the switch, used when a
        /// caller passes None. It starts as Plane, so a first call with None opens the Plane panel
        /// and the Plane submethod list.
        /// </summary>
        private API.Globals.FeatureType PreviousUsedFeatureType = API.Globals.FeatureType.Plane;

        /// <summary>
        /// Builds only the XAML tree: no view model, DataContext or Unloaded handler is set up, so
        /// ConstructFeaturesViewModel has to be assigned from outside before Initialize is called.
        /// </summary>
        public CreateFeatMainUserControl()
        {
            try
            {
                // A failure while loading the XAML is logged and swallowed, so the object is still
                // constructed, possibly with named elements such as CreateFeatTypeUserControlGrid
                // or SubMethodComboBox left unset.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Message and stack trace go out as two separate log entries; the exception is not
                // rethrown, so the caller gets no signal that construction failed.
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Constructor used when a view model is available: it stores the view model in the field
        /// read by Initialize and by the selection handler, makes it the DataContext, and registers
        /// the teardown handler.
        /// </summary>
        public CreateFeatMainUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();

                ConstructFeaturesViewModel = featuresViewModel;
                // XAML bindings on this control resolve against the same object that Initialize
                // writes ConstructSubmethodTypeListComboboxSource and ConstructSubmethod into, so
                // code and markup see one shared state.
                this.DataContext = featuresViewModel;

                // Unloaded is the teardown point: Exit_Click removes the SelectionChanged
                // subscription that Initialize adds. Only this constructor registers it, so an
                // instance made with the parameterless constructor keeps its subscription after
                // being unloaded.
                this.Unloaded += Exit_Click;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets up the panel for one feature type and reports back, through the ref parameter,
        /// which type was actually used. Passing None resolves to PreviousUsedFeatureType and
        /// writes that value into the caller's variable; for example, after a call with Cone,
        /// calling again with t = None leaves t = Cone and rebuilds the Cone panel. Any exception
        /// is logged and swallowed, in which case the grid and the view model may be left partly
        /// updated while the caller's variable already holds the resolved type.
        /// </summary>
        public void Initialize(ref API.Globals.FeatureType featureType)
        {
            try
            {
                // If called with featureType = None, then we are reusing the
                // previous feature type.
                if (featureType == API.Globals.FeatureType.None)
                {
                    // The caller's variable is overwritten here, before any UI work, so it holds
                    // the resolved type even if a later step throws.
                    featureType = PreviousUsedFeatureType;
                }

                // Every case keeps the same order: clear the grid, build the type's default
                // sub-control around the shared view model, build the submethod name list, publish
                // it to the view model, reset the submethod index to 0, then add the control to
                // the grid and call its Initialize.
                switch (featureType)
                {
                    // The default for Sphere is the same control the selection handler builds for
                    // the Circle submethod.
                    case API.Globals.FeatureType.Sphere:
                        // Clearing first keeps the grid from holding the previous type's control
                        // next to the new one; each case relies on the grid having exactly one
                        // child afterwards.
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        SphereCircleUserControl sphereCircleUserControl = new SphereCircleUserControl(ConstructFeaturesViewModel);
                        // Enum.GetValues returns the members ordered by their underlying values,
                        // so list positions follow that order. The selection handler casts
                        // SelectedIndex straight back to the enum, which lines up only while each
                        // member's value equals its position, starting at 0 with no gaps; for
                        // example, with members valued 0, 1, 2, 3 the list gets four strings, and
                        // picking the third entry gives SelectedIndex 2, which the handler turns
                        // back into the member valued 2.
                        System.Collections.ObjectModel.ObservableCollection<string> sphereSubmethodList = new System.Collections.ObjectModel.ObservableCollection<string>();
                        foreach (API.Globals.SubmethodSphereFeature sphereSubmethod in Enum.GetValues(typeof(API.Globals.SubmethodSphereFeature)).Cast<API.Globals.SubmethodSphereFeature>().ToList())
                        {
                            // ToEnumString produces the text shown for each member; the handler
                            // never reads this text, only the index, so the wording can change
                            // without affecting which control is built.
                            sphereSubmethodList.Add(Utilities.MeasureProUtilities.ToEnumString(sphereSubmethod));
                        }
                        // A fresh ObservableCollection is assigned instead of editing the old one,
                        // so the view model's list is replaced wholesale each time the feature
                        // type changes.
                        ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = sphereSubmethodList;
                        // Resetting to 0 keeps the selection from carrying over an index from the
                        // previous type's list, where a position valid in a longer list may not
                        // exist in a shorter one.
                        ConstructFeaturesViewModel.ConstructSubmethod = 0;
                        // The control becomes a child of the grid before its own Initialize runs,
                        // so that method executes with the control already placed in this panel.
                        CreateFeatTypeUserControlGrid.Children.Add(sphereCircleUserControl);
                        sphereCircleUserControl.Initialize();
                        break;
                    // Circle defaults to the control the handler builds for the CylinderCircles
                    // submethod.
                    case API.Globals.FeatureType.Circle:
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        CircleCylinderUserControl circleCylinderUserControl = new CircleCylinderUserControl(ConstructFeaturesViewModel);
                        System.Collections.ObjectModel.ObservableCollection<string> circleSubmethodList = new System.Collections.ObjectModel.ObservableCollection<string>();
                        foreach (API.Globals.SubmethodCircleFeature circleSubmethod in Enum.GetValues(typeof(API.Globals.SubmethodCircleFeature)).Cast<API.Globals.SubmethodCircleFeature>().ToList())
                        {
                            circleSubmethodList.Add(Utilities.MeasureProUtilities.ToEnumString(circleSubmethod));
                        }

                        ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = circleSubmethodList;
                        ConstructFeaturesViewModel.ConstructSubmethod = 0;
                        CreateFeatTypeUserControlGrid.Children.Add(circleCylinderUserControl);
                        circleCylinderUserControl.Initialize();
                        break;
                    // Plane defaults to the control the handler builds for FromFeature; Plane is
                    // also what a None request resolves to before any other type has been shown.
                    case API.Globals.FeatureType.Plane:
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        PlaneFeatureUserControl planeFeatureUserControl = new PlaneFeatureUserControl(ConstructFeaturesViewModel);
                        System.Collections.ObjectModel.ObservableCollection<string> planeSubmethodList = new System.Collections.ObjectModel.ObservableCollection<string>();
                        foreach (API.Globals.SubmethodPlaneFeature planeSubmethod in Enum.GetValues(typeof(API.Globals.SubmethodPlaneFeature)).Cast<API.Globals.SubmethodPlaneFeature>().ToList())
                        {
                            planeSubmethodList.Add(Utilities.MeasureProUtilities.ToEnumString(planeSubmethod));
                        }

                        ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = planeSubmethodList;
                        ConstructFeaturesViewModel.ConstructSubmethod = 0;
                        CreateFeatTypeUserControlGrid.Children.Add(planeFeatureUserControl);
                        planeFeatureUserControl.Initialize();
                        break;
                    // Cylinder defaults to the control the handler builds for the cylinder
                    // TwoCircles submethod.
                    case API.Globals.FeatureType.Cylinder:
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        CylinderTwoCirclesUserControl cylinderTwoCirclesUserControl = new CylinderTwoCirclesUserControl(ConstructFeaturesViewModel);
                        System.Collections.ObjectModel.ObservableCollection<string> cylinderSubmethodList = new System.Collections.ObjectModel.ObservableCollection<string>();
                        foreach (API.Globals.SubmethodCylinderFeature cylinderSubmethod in Enum.GetValues(typeof(API.Globals.SubmethodCylinderFeature)).Cast<API.Globals.SubmethodCylinderFeature>().ToList())
                        {
                            cylinderSubmethodList.Add(Utilities.MeasureProUtilities.ToEnumString(cylinderSubmethod));
                        }
                        ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = cylinderSubmethodList;
                        ConstructFeaturesViewModel.ConstructSubmethod = 0;
                        CreateFeatTypeUserControlGrid.Children.Add(cylinderTwoCirclesUserControl);
                        cylinderTwoCirclesUserControl.Initialize();
                        break;
                    // Line defaults to the control the handler builds for the TwoPoints submethod.
                    case API.Globals.FeatureType.Line:
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        LineTwoPointsUserControl lineTwoPointsUserControl = new LineTwoPointsUserControl(ConstructFeaturesViewModel);
                        System.Collections.ObjectModel.ObservableCollection<string> lineSubmethodList = new System.Collections.ObjectModel.ObservableCollection<string>();
                        foreach (API.Globals.SubmethodLineFeature lineSubmethod in Enum.GetValues(typeof(API.Globals.SubmethodLineFeature)).Cast<API.Globals.SubmethodLineFeature>().ToList())
                        {
                            lineSubmethodList.Add(Utilities.MeasureProUtilities.ToEnumString(lineSubmethod));
                        }

                        ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = lineSubmethodList;
                        ConstructFeaturesViewModel.ConstructSubmethod = 0;
                        CreateFeatTypeUserControlGrid.Children.Add(lineTwoPointsUserControl);
                        lineTwoPointsUserControl.Initialize();
                        break;
                    // Point defaults to the control the handler builds for the FeatureCenter
                    // submethod.
                    case API.Globals.FeatureType.Point:
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        PointFeatCenterUserControl pointFeatCenterUserControl = new PointFeatCenterUserControl(ConstructFeaturesViewModel);
                        System.Collections.ObjectModel.ObservableCollection<string> pointSubmethodList = new System.Collections.ObjectModel.ObservableCollection<string>();
                        foreach (API.Globals.SubmethodPointFeature pointSubmethod in Enum.GetValues(typeof(API.Globals.SubmethodPointFeature)).Cast<API.Globals.SubmethodPointFeature>().ToList())
                        {
                            pointSubmethodList.Add(Utilities.MeasureProUtilities.ToEnumString(pointSubmethod));
                        }

                        ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = pointSubmethodList;
                        ConstructFeaturesViewModel.ConstructSubmethod = 0;
                        CreateFeatTypeUserControlGrid.Children.Add(pointFeatCenterUserControl);
                        pointFeatCenterUserControl.Initialize();
                        break;
                    // Cone defaults to the control the handler builds for the cone TwoCircles
                    // submethod.
                    case API.Globals.FeatureType.Cone:
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        ConeTwoCirclesUserControl coneTwoCirclesUserControl = new ConeTwoCirclesUserControl(ConstructFeaturesViewModel);
                        System.Collections.ObjectModel.ObservableCollection<string> coneSubmethodList = new System.Collections.ObjectModel.ObservableCollection<string>();
                        foreach (API.Globals.SubmethodConeFeature coneSubmethod in Enum.GetValues(typeof(API.Globals.SubmethodConeFeature)).Cast<API.Globals.SubmethodConeFeature>().ToList())
                        {
                            coneSubmethodList.Add(Utilities.MeasureProUtilities.ToEnumString(coneSubmethod));
                        }
                        ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = coneSubmethodList;
                        ConstructFeaturesViewModel.ConstructSubmethod = 0;
                        CreateFeatTypeUserControlGrid.Children.Add(coneTwoCirclesUserControl);
                        coneTwoCirclesUserControl.Initialize();
                        break;
                    // Slot defaults to the control the handler builds for the slot TwoCircles
                    // submethod.
                    case API.Globals.FeatureType.Slot:
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        SlotTwoCirclesUserControl slotTwoCirclesUserControl = new SlotTwoCirclesUserControl(ConstructFeaturesViewModel);
                        System.Collections.ObjectModel.ObservableCollection<string> SlotSubmethodList = new System.Collections.ObjectModel.ObservableCollection<string>();
                        foreach (API.Globals.SubmethodSlotFeature slotSubmethod in Enum.GetValues(typeof(API.Globals.SubmethodSlotFeature)).Cast<API.Globals.SubmethodSlotFeature>().ToList())
                        {
                            SlotSubmethodList.Add(Utilities.MeasureProUtilities.ToEnumString(slotSubmethod));
                        }
                        ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = SlotSubmethodList;
                        ConstructFeaturesViewModel.ConstructSubmethod = 0;
                        CreateFeatTypeUserControlGrid.Children.Add(slotTwoCirclesUserControl);
                        slotTwoCirclesUserControl.Initialize();
                        break;
                    // Rectangle defaults to the control the handler builds for the ThreePoints
                    // submethod.
                    case API.Globals.FeatureType.Rectangle:
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        RectThreePointsUserControl rectThreePointsUserControl = new RectThreePointsUserControl(ConstructFeaturesViewModel);
                        System.Collections.ObjectModel.ObservableCollection<string> rectSubmethodList = new System.Collections.ObjectModel.ObservableCollection<string>();
                        foreach (API.Globals.SubmethodRectangleFeature rectSubmethod in Enum.GetValues(typeof(API.Globals.SubmethodRectangleFeature)).Cast<API.Globals.SubmethodRectangleFeature>().ToList())
                        {
                            rectSubmethodList.Add(Utilities.MeasureProUtilities.ToEnumString(rectSubmethod));
                        }
                        ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = rectSubmethodList;
                        ConstructFeaturesViewModel.ConstructSubmethod = 0;
                        CreateFeatTypeUserControlGrid.Children.Add(rectThreePointsUserControl);
                        rectThreePointsUserControl.Initialize();
                        break;
                    // Any other value, including Edge, only empties the grid; the submethod list
                    // and index in the view model are left as the previous type set them.
                    default:
                        CreateFeatTypeUserControlGrid.Children.Clear();
                        break;
                }
                // Stored after the switch, so the default branch records its type too: after an
                // Edge call, a later None call resolves to Edge and again yields an empty grid. A
                // throw inside a case skips this line, so the previous value is kept.
                PreviousUsedFeatureType = featureType;
                // For responding to submethod selection.
                SubMethodComboBox.SelectionChanged += SubMethodComboBox_SelectionChanged;
            }
            catch (Exception ex)
            {
                // The catch covers the switch and the subscription step, so a failure in a
                // sub-control's constructor or Initialize is logged here and the handler is not
                // attached by that call.
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces the grid content with the sub-control for the newly chosen submethod of the
        /// current feature type. The type comes from
        /// ConstructFeaturesViewModel.FeatureTypeSelected, not from PreviousUsedFeatureType, so the
        /// two must agree for the control to match the submethod list Initialize published. Unlike
        /// Initialize, this method builds no list and resets no index; it only swaps the hosted
        /// control, and each branch clears the grid before adding the new one.
        /// </summary>
        private void SubMethodComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The panel reacts only while the view model is in the Features construct method; in
            // any other mode a selection change leaves the grid untouched.
            if (ConstructFeaturesViewModel.ActiveConstructMethod != API.Globals.ConstructMethod.Features)
            {
                return;
            }

            // FeatureTypeSelected is cast to FeatureType; a value with no matching case, such as
            // Edge, falls to the last branch and changes nothing.
            switch ((API.Globals.FeatureType)ConstructFeaturesViewModel.FeatureTypeSelected)
            {
                case API.Globals.FeatureType.Point:
                    {
                        // SelectedIndex is cast straight to the enum; with no selection the index
                        // is -1, which matches none of the cases below, so the current control
                        // stays in the grid.
                        API.Globals.SubmethodPointFeature pointSubmethodSelected = (API.Globals.SubmethodPointFeature)SubMethodComboBox.SelectedIndex;
                        switch (pointSubmethodSelected)
                        {
                            case API.Globals.SubmethodPointFeature.FeatureCenter:
                                // The replaced control is dropped from the grid and not kept, so
                                // switching back to an earlier submethod creates a new instance
                                // rather than restoring the old one.
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                PointFeatCenterUserControl pointFeatCenterUserControl = new PointFeatCenterUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(pointFeatCenterUserControl);
                                pointFeatCenterUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodPointFeature.LineEndPoint:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                PointLineEndUserControl pointLineEndUserControl = new PointLineEndUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(pointLineEndUserControl);
                                pointLineEndUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodPointFeature.PointAverage:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                PointAverageUserControl pointAverageUserControl = new PointAverageUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(pointAverageUserControl);
                                pointAverageUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodPointFeature.OffsetPoint:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                PointOffsetUserControl pointOffsetUserControl = new PointOffsetUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(pointOffsetUserControl);
                                pointOffsetUserControl.Initialize();
                                break;
                        }
                    }
                    break;
                case API.Globals.FeatureType.Line:
                    {
                        // Five line submethods are handled; an index past the last case matches
                        // nothing and leaves the grid as it is.
                        API.Globals.SubmethodLineFeature lineSubmethodSelected = (API.Globals.SubmethodLineFeature)SubMethodComboBox.SelectedIndex;
                        switch (lineSubmethodSelected)
                        {
                            case API.Globals.SubmethodLineFeature.TwoPoints:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                LineTwoPointsUserControl lineTwoPointsUserControl = new LineTwoPointsUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(lineTwoPointsUserControl);
                                lineTwoPointsUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodLineFeature.FeatureAxis:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                LineAxisUserControl lineAxisUserControl = new LineAxisUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(lineAxisUserControl);
                                lineAxisUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodLineFeature.FeatureNormal:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                LineNormalUserControl lineNormalUserControl = new LineNormalUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(lineNormalUserControl);
                                lineNormalUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodLineFeature.LineAverage:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                LineAverageUserControl lineAverageUserControl = new LineAverageUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(lineAverageUserControl);
                                lineAverageUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodLineFeature.OffsetLine:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                LineOffsetUserControl lineOffsetUserControl = new LineOffsetUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(lineOffsetUserControl);
                                lineOffsetUserControl.Initialize();
                                break;
                        }
                    }
                    break;
                case API.Globals.FeatureType.Circle:
                    {
                        // CylinderCircles is the control Initialize shows first for Circle, so
                        // choosing it again brings back the starting panel.
                        API.Globals.SubmethodCircleFeature circleSubmethodSelected = (API.Globals.SubmethodCircleFeature)SubMethodComboBox.SelectedIndex;
                        switch (circleSubmethodSelected)
                        {
                            case API.Globals.SubmethodCircleFeature.CylinderCircles:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CircleCylinderUserControl circleCylinderUserControl = new CircleCylinderUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(circleCylinderUserControl);
                                circleCylinderUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodCircleFeature.SlotArcs:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CircleSlotUserControl Slot = new CircleSlotUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(Slot);
                                Slot.Initialize();
                                break;
                            case API.Globals.SubmethodCircleFeature.CircleAverage:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CircleAverageUserControl circleAverageUserControl = new CircleAverageUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(circleAverageUserControl);
                                circleAverageUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodCircleFeature.OffsetCircle:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CircleOffsetUserControl circleOffsetUserControl = new CircleOffsetUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(circleOffsetUserControl);
                                circleOffsetUserControl.Initialize();
                                break;
                        }
                    }
                    break;
                case API.Globals.FeatureType.Plane:
                    {
                        // Five plane submethods are handled; FromFeature is the one Initialize
                        // installs by default.
                        API.Globals.SubmethodPlaneFeature planeSubmethodSelected = (API.Globals.SubmethodPlaneFeature)SubMethodComboBox.SelectedIndex;
                        switch (planeSubmethodSelected)
                        {
                            case API.Globals.SubmethodPlaneFeature.FromFeature:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                PlaneFeatureUserControl planeFeatureUserControl = new PlaneFeatureUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(planeFeatureUserControl);
                                planeFeatureUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodPlaneFeature.PointAxis:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                PlaneAxisUserControl planeAxisUserControl = new PlaneAxisUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(planeAxisUserControl);
                                planeAxisUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodPlaneFeature.PointNormal:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                PlaneNormalUserControl planeNormalUserControl = new PlaneNormalUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(planeNormalUserControl);
                                planeNormalUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodPlaneFeature.PlaneAverage:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                PlaneAverageUserControl planeAverageUserControl = new PlaneAverageUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(planeAverageUserControl);
                                planeAverageUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodPlaneFeature.OffsetPlane:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                PlaneOffsetUserControl planeOffsetUserControl = new PlaneOffsetUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(planeOffsetUserControl);
                                planeOffsetUserControl.Initialize();
                                break;
                        }
                    }
                    break;
                case API.Globals.FeatureType.Slot:
                    {
                        // Slot has three handled submethods, the fewest of any type here; any
                        // other index leaves the grid unchanged.
                        API.Globals.SubmethodSlotFeature slotSubmethodSelected = (API.Globals.SubmethodSlotFeature)SubMethodComboBox.SelectedIndex;
                        switch (slotSubmethodSelected)
                        {
                            case API.Globals.SubmethodSlotFeature.TwoCircles:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                SlotTwoCirclesUserControl slotTwoCirclesUserControl = new SlotTwoCirclesUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(slotTwoCirclesUserControl);
                                slotTwoCirclesUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodSlotFeature.SlotAverage:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                SlotAverageUserControl SlotAverageUserControl = new SlotAverageUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(SlotAverageUserControl);
                                SlotAverageUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodSlotFeature.OffsetSlots:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                SlotOffsetUserControl slotOffsetUserControl = new SlotOffsetUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(slotOffsetUserControl);
                                slotOffsetUserControl.Initialize();
                                break;
                        }
                    }
                    break;
                case API.Globals.FeatureType.Cylinder:
                    {
                        // Cylinder has the largest handled set, six submethods, so all six enum
                        // values must match their list positions for every choice to reach its
                        // control.
                        API.Globals.SubmethodCylinderFeature cylinderSubmethodSelected = (API.Globals.SubmethodCylinderFeature)SubMethodComboBox.SelectedIndex;
                        switch (cylinderSubmethodSelected)
                        {
                            case API.Globals.SubmethodCylinderFeature.TwoCircles:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CylinderTwoCirclesUserControl cylinderTwoCirclesUserControl = new CylinderTwoCirclesUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(cylinderTwoCirclesUserControl);
                                cylinderTwoCirclesUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodCylinderFeature.PointAxis:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CylinderAxisUserControl cylinderAxisUserControl = new CylinderAxisUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(cylinderAxisUserControl);
                                cylinderAxisUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodCylinderFeature.PointNormal:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CylinderNormalUserControl cylinderNormalUserControl = new CylinderNormalUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(cylinderNormalUserControl);
                                cylinderNormalUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodCylinderFeature.LineRadius:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CylinderLineRadiusUserControl cylinderLineRadiusUserControl = new CylinderLineRadiusUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(cylinderLineRadiusUserControl);
                                cylinderLineRadiusUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodCylinderFeature.CylinderAverage:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CylinderAverageUserControl cylinderAverageUserControl = new CylinderAverageUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(cylinderAverageUserControl);
                                cylinderAverageUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodCylinderFeature.OffsetCylinder:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                CylinderOffsetUserControl cylinderOffsetUserControl = new CylinderOffsetUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(cylinderOffsetUserControl);
                                cylinderOffsetUserControl.Initialize();
                                break;
                        }
                    }
                    break;
                case API.Globals.FeatureType.Cone:
                    {
                        // Cone handles four submethods; TwoCircles matches the control Initialize
                        // puts in the grid for Cone.
                        API.Globals.SubmethodConeFeature coneSubmethodSelected = (API.Globals.SubmethodConeFeature)SubMethodComboBox.SelectedIndex;
                        switch (coneSubmethodSelected)
                        {
                            case API.Globals.SubmethodConeFeature.TwoCircles:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                ConeTwoCirclesUserControl coneTwoCirclesUserControl = new ConeTwoCirclesUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(coneTwoCirclesUserControl);
                                coneTwoCirclesUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodConeFeature.LineSlope:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                ConeLineSlopeUserControl coneLineSlopeUserControl = new ConeLineSlopeUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(coneLineSlopeUserControl);
                                coneLineSlopeUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodConeFeature.ConeAverage:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                ConeAverageUserControl coneAverageUserControl = new ConeAverageUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(coneAverageUserControl);
                                coneAverageUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodConeFeature.OffsetCone:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                ConeOffsetUserControl coneOffsetUserControl = new ConeOffsetUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(coneOffsetUserControl);
                                coneOffsetUserControl.Initialize();
                                break;
                        }
                    }
                    break;
                case API.Globals.FeatureType.Sphere:
                    {
                        // Sphere handles four submethods; Circle matches the control Initialize
                        // puts in the grid for Sphere.
                        API.Globals.SubmethodSphereFeature sphereSubmethodSelected = (API.Globals.SubmethodSphereFeature)SubMethodComboBox.SelectedIndex;
                        switch (sphereSubmethodSelected)
                        {
                            case API.Globals.SubmethodSphereFeature.Circle:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                SphereCircleUserControl sphereCircleUserControl = new SphereCircleUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(sphereCircleUserControl);
                                sphereCircleUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodSphereFeature.PointRadius:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                SpherePointRadiusUserControl spherePointRadiusUserControl = new SpherePointRadiusUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(spherePointRadiusUserControl);
                                spherePointRadiusUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodSphereFeature.SphereAverage:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                SphereAverageUserControl sphereAverageUserControl = new SphereAverageUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(sphereAverageUserControl);
                                sphereAverageUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodSphereFeature.OffsetSphere:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                SphereOffsetUserControl sphereOffsetUserControl = new SphereOffsetUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(sphereOffsetUserControl);
                                sphereOffsetUserControl.Initialize();
                                break;
                        }
                    }
                    break;
                case API.Globals.FeatureType.Rectangle:
                    {
                        // Rectangle handles four submethods; ThreePoints matches the control
                        // Initialize puts in the grid for Rectangle.
                        API.Globals.SubmethodRectangleFeature rectSubmethodSelected = (API.Globals.SubmethodRectangleFeature)SubMethodComboBox.SelectedIndex;
                        switch (rectSubmethodSelected)
                        {
                            case API.Globals.SubmethodRectangleFeature.ThreePoints:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                RectThreePointsUserControl rectThreePointsUserControl = new RectThreePointsUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(rectThreePointsUserControl);
                                rectThreePointsUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodRectangleFeature.LinePoint:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                RectLinePointUserControl rectLinePointUserControl = new RectLinePointUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(rectLinePointUserControl);
                                rectLinePointUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodRectangleFeature.RectangleAverage:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                RectAverageUserControl rectAverageUserControl = new RectAverageUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(rectAverageUserControl);
                                rectAverageUserControl.Initialize();
                                break;
                            case API.Globals.SubmethodRectangleFeature.OffsetRectangle:
                                CreateFeatTypeUserControlGrid.Children.Clear();
                                RectOffsetUserControl rectOffsetUserControl = new RectOffsetUserControl(ConstructFeaturesViewModel);
                                CreateFeatTypeUserControlGrid.Children.Add(rectOffsetUserControl);
                                rectOffsetUserControl.Initialize();
                                break;
                        }
                    }
                    break;
                // Edge has no submethod controls here; like any type not listed, it leaves the
                // grid unchanged.
                case API.Globals.FeatureType.Edge:
                default:
                    break;
            }
        }

        /// <summary>
        /// Registered for Unloaded in the view-model constructor; removing the handler stops later
        /// combo box selections from rebuilding the grid. Only a new Initialize call attaches it
        /// again, so a control that is loaded a second time ignores submethod changes until then.
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            SubMethodComboBox.SelectionChanged -= SubMethodComboBox_SelectionChanged;
        }

    }
}
