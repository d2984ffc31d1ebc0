/*
 * Hosts the intersection step of feature construction: for a chosen target feature type it fills
 * the submethod list on the shared ConstructFeaturesViewModel and places one input control in
 * CreateIntTypeUserControlGrid. Initialize runs first and picks the child for a circle, a line or
 * a point. SubMethodComboBox_SelectionChanged then swaps the child when the user picks another
 * submethod. Every child gets the same view model, so the host and the child read and write the
 * same lists and indices.
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Utilities;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{

    public partial class CreateIntMainUserControl : UserControl
    {

        /// <summary>
        /// Type used when Initialize receives None; it starts as Plane, which falls to the default
        /// branch and only empties the grid.
        /// </summary>
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;

        public CreateIntMainUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Only this constructor wires Unloaded to Exit_Click; the parameterless one also leaves
        /// the view model null.
        /// </summary>
        public CreateIntMainUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                this.DataContext = featuresViewModel;
                this.Unloaded += Exit_Click;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// featureType is passed by ref so the caller gets the resolved type back: a call with
        /// Circle followed by a call with None runs the circle branch again and writes Circle into
        /// the caller's variable.
        /// </summary>
        public void Initialize(ref FeatureType featureType)
        {
            try
            {
                // Attached here rather than in the constructor, so submethod changes are handled
                // only after Initialize has run; Exit_Click detaches the handler on Unloaded.
                SubMethodComboBox.SelectionChanged += SubMethodComboBox_SelectionChanged;

                if (featureType == FeatureType.None)
                {
                    featureType = PreviousUsedFeatureType;
                }

                // Each case keeps the same order: empty the grid, create the child with the shared
                // view model, publish the submethod names, reset ConstructSubmethod to 0, add the
                // child, then call its Initialize, which fills the feature name lists the child
                // shows.
                switch (featureType)
                {
                    case FeatureType.Circle:
                        {
                            CreateIntTypeUserControlGrid.Children.Clear();
                            CircleFeatureUserControl usc;
                            usc = new CircleFeatureUserControl(ConstructFeaturesViewModel);

                            ObservableCollection<string> subMethods = new ObservableCollection<string>();
                            // Enum.GetValues yields the members sorted by value, and ToEnumString
                            // gives the display text. The selection handler casts SelectedIndex
                            // straight back to these enums, so it reads list position as the enum
                            // value.
                            foreach (SubmethodCircleIntersection enumValue in Enum.GetValues(typeof(SubmethodCircleIntersection)).Cast<SubmethodCircleIntersection>().ToList())
                            {
                                subMethods.Add(enumValue.ToEnumString());
                            }
                            ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = subMethods;
                            ConstructFeaturesViewModel.ConstructSubmethod = 0;
                            CreateIntTypeUserControlGrid.Children.Add(usc);
                            usc.Initialize();
                            break;
                        }
                    case FeatureType.Line:
                        {
                            CreateIntTypeUserControlGrid.Children.Clear();
                            LineTwoPlanesUserControl usc;
                            usc = new LineTwoPlanesUserControl(ConstructFeaturesViewModel);

                            ObservableCollection<string> submethods = new ObservableCollection<string>();
                            foreach (SubmethodLineIntersection enumValue in Enum.GetValues(typeof(SubmethodLineIntersection)).Cast<SubmethodLineIntersection>().ToList())
                            {
                                submethods.Add(enumValue.ToEnumString());
                            }
                            ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = submethods;
                            ConstructFeaturesViewModel.ConstructSubmethod = 0;
                            CreateIntTypeUserControlGrid.Children.Add(usc);
                            usc.Initialize();
                            break;
                        }

                    // The point case always starts with the two-lines child; the three-planes
                    // child is placed only by the selection handler.
                    case FeatureType.Point:
                        {
                            CreateIntTypeUserControlGrid.Children.Clear();
                            PointTwoLinesUserControl usc = new PointTwoLinesUserControl(ConstructFeaturesViewModel);
                            ObservableCollection<string> submethods = new ObservableCollection<string>();
                            foreach (SubmethodPointIntersection enumValue in Enum.GetValues(typeof(SubmethodPointIntersection)).Cast<SubmethodPointIntersection>().ToList())
                            {
                                submethods.Add(enumValue.ToEnumString());
                            }
                            ConstructFeaturesViewModel.ConstructSubmethodTypeListComboboxSource = submethods;
                            ConstructFeaturesViewModel.ConstructSubmethod = 0;
                            CreateIntTypeUserControlGrid.Children.Add(usc);
                            usc.Initialize();
                            break;
                        }
                    // Any other type, including the Plane fallback, leaves the grid empty and
                    // publishes no submethod list.
                    default:
                        CreateIntTypeUserControlGrid.Children.Clear();
                        break;

                }
                // Saved only after the switch, so a later None repeats this type; if an exception
                // is thrown above, this line is skipped and the earlier type stays.
                PreviousUsedFeatureType = featureType;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Acts only while the intersection method is active, and reads the target type from
        /// FeatureTypeSelected rather than from the Initialize argument. It rebuilds the grid only
        /// for the handled submethods: TwoPlanes for a line, TwoFeature for a circle, and TwoLines
        /// or ThreePlanes for a point. Any other index or type leaves the current child in place.
        /// Unlike Initialize, it has no catch, so exceptions reach the code that raised the event.
        /// </summary>
        private void SubMethodComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ConstructFeaturesViewModel.ActiveConstructMethod != ConstructMethod.Intersection)
                return;
            FeatureType featureType = (FeatureType)ConstructFeaturesViewModel.FeatureTypeSelected;
            switch (featureType)
            {
                case FeatureType.Line:
                    if (SubMethodComboBox.SelectedIndex == (int)SubmethodLineIntersection.TwoPlanes)
                    {
                        CreateIntTypeUserControlGrid.Children.Clear();
                        LineTwoPlanesUserControl usc_ = new LineTwoPlanesUserControl(ConstructFeaturesViewModel);
                        CreateIntTypeUserControlGrid.Children.Add(usc_);
                        usc_.Initialize();
                    }
                    break;
                case FeatureType.Circle:
                    if (SubMethodComboBox.SelectedIndex == (int)SubmethodCircleIntersection.TwoFeature)
                    {
                        CreateIntTypeUserControlGrid.Children.Clear();
                        CircleFeatureUserControl usc_;
                        usc_ = new CircleFeatureUserControl(ConstructFeaturesViewModel);
                        CreateIntTypeUserControlGrid.Children.Add(usc_);
                        usc_.Initialize();
                    }
                    break;
                case FeatureType.Point:
                    {
                        SubmethodPointIntersection submethod = (SubmethodPointIntersection)SubMethodComboBox.SelectedIndex;
                        switch (submethod)
                        {
                            case SubmethodPointIntersection.TwoLines:
                                {
                                    CreateIntTypeUserControlGrid.Children.Clear();
                                    PointTwoLinesUserControl usc_ = new PointTwoLinesUserControl(ConstructFeaturesViewModel);
                                    CreateIntTypeUserControlGrid.Children.Add(usc_);
                                    usc_.Initialize();
                                }

                                break;
                            case SubmethodPointIntersection.ThreePlanes:
                                {
                                    CreateIntTypeUserControlGrid.Children.Clear();
                                    PointThreePlanesUserControl usc_ = new PointThreePlanesUserControl(ConstructFeaturesViewModel);
                                    CreateIntTypeUserControlGrid.Children.Add(usc_);
                                    usc_.Initialize();
                                }
                                break;
                        }

                    }
                    break;
            }

        }

        /// <summary>
        /// Detaching on Unloaded stops a removed control from rebuilding the grid when the combo
        /// box selection changes.
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            SubMethodComboBox.SelectionChanged -= SubMethodComboBox_SelectionChanged;
        }
    }
}
