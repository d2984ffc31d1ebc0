/*
 * Builds and updates the WPF pieces that draw one tree row: an icon Image, a name Label and an
 * optional BoxLabel for a datum name, laid side by side in a horizontal StackPanel. The NodeType
 * constructor creates the icon and, for certain node types, the BoxLabel. UpdateUIElement(string)
 * must run next to create the Label and the panel, because UpdateDisplayName, Hide, Show and
 * SetUnsetActive all dereference Label. Icons come from TreeNodeImages dictionaries keyed by node
 * type or, when a feature type is given, by feature type, with separate measured, nominal and
 * hidden tables. Every method catches and logs exceptions, so a call made out of order only logs
 * an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{
    [Serializable]
    public class TreeNodeUIElements
    {
        /// <summary>
        /// Set to Visible by the parameterless constructor and by the two name-update methods. The
        /// NodeType constructor leaves the enum default, which is also Visible.
        /// </summary>
        public Visibility Visibility { get; private set; }
        public Image Image { get; private set; }
        public StackPanel StackPanel { get; private set; }
        public Label Label { get; private set; }
        public Label BoxLabel { get; private set; }
        /// <summary>
        /// Stored separately from Label so that the bold or normal weight survives a rebuilt Label
        /// and is applied to the datum box as well.
        /// </summary>
        public FontWeight FontWeight { get; set; }
        public double OpacityValue { get; set; }
        public Brush TextColor { get; private set; }
        /// <summary>
        /// Leaves every element null; this is the instance TreeNodeDetails creates by default. On
        /// such an instance, the methods that use Label or Image fail and log the error, and
        /// UpdateDatumName returns early.
        /// </summary>
        public TreeNodeUIElements()
        {
            try
            {
                Visibility = Visibility.Visible;
                Image = null;
                StackPanel = null;
                Label = null;
                BoxLabel = null;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public TreeNodeUIElements(NodeType treeNodeTypes, FeatureNominalType featureNominalType = FeatureNominalType.Measured)
        {
            try
            {
                Image = new System.Windows.Controls.Image();

                //Set Image
                string imageName = null;
                // Any value other than Measured uses the nominal table. If the key is missing,
                // imageName stays null and the NullScript icon below is used instead.
                if (featureNominalType == FeatureNominalType.Measured)
                    TreeNodeImages.TREE_NODE_IMAGES_MEASURED.TryGetValue(treeNodeTypes, out imageName);
                else
                    TreeNodeImages.TREE_NODE_IMAGES_NOMINAL.TryGetValue(treeNodeTypes, out imageName);

                if (imageName == null)
                {
                    Image.Source = new BitmapImage(new Uri("pack://application:,,/src/Images/MiscIcons/NullScript.png"));
                }
                else
                {
                    Image.Source = new BitmapImage(new Uri("pack://application:,,/src/Images/" + imageName));
                }

                // The height is fixed at 20, and Uniform stretch keeps the icon's aspect ratio, so
                // the width follows from the source image.
                Image.Height = 20;
                Image.Stretch = System.Windows.Media.Stretch.Uniform;

                FontWeight = FontWeights.Normal;

                //For this tree node, we need extra UI
                if (treeNodeTypes == NodeType.FeaturesLeafNode ||treeNodeTypes == NodeType.PointsLeafNode)
                {
                    BoxLabel = new System.Windows.Controls.Label();
                    BoxLabel.BorderBrush = System.Windows.Media.Brushes.Black;
                    BoxLabel.BorderThickness = new Thickness(1);
                    BoxLabel.Visibility = Visibility.Hidden;
                }

                // Script nodes get a plain label with default styling and visibility. These two
                // type checks cannot both match, so at most one BoxLabel is made.
                if (treeNodeTypes == NodeType.ScriptArgumentNode || treeNodeTypes == NodeType.ScriptParentNode)
                {
                    BoxLabel = new System.Windows.Controls.Label();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Each call creates a new Label and a new StackPanel but reuses the same Image and
        /// BoxLabel. WPF allows an element only one parent panel, so an earlier panel must have
        /// released them before this runs again. The Label is not hit-test visible, so clicks go to
        /// the row instead.
        /// </summary>
        public void UpdateUIElement(string display_Name)
        {
            try
            {
                Visibility = Visibility.Visible;
                Label = new System.Windows.Controls.Label
                {
                    Content = display_Name
                };
                Label.IsHitTestVisible = false;
                Label.FontWeight = FontWeight;



                //Stack Panel
                StackPanel = new System.Windows.Controls.StackPanel
                {
                    Orientation = System.Windows.Controls.Orientation.Horizontal
                };
                StackPanel.Children.Add(Image);
                StackPanel.Children.Add(Label);
                // BoxLabel exists only for the node types chosen in the NodeType constructor, so
                // other rows show just the icon and the name.
                if (BoxLabel != null)
                {
                    StackPanel.Children.Add(BoxLabel);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Changes only the existing Label's text and weight and keeps the panel as it is. It needs
        /// UpdateUIElement(string) to have run first.
        /// </summary>
        public void UpdateDisplayName(string displayName)
        {
            try
            {
                Visibility = Visibility.Visible;
                Label.Content = displayName;
                Label.IsHitTestVisible = false;
                Label.FontWeight = FontWeight;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// A FeatureType other than None switches the lookup from the node tables to the feature
        /// tables. Example: FeatureType.None with Nominal looks up nodeType in the nominal node
        /// table. Any miss falls back to the measured Root icon.
        /// </summary>
        public void UpdateUIElement(NodeType nodeType, FeatureNominalType featureNominalType, FeatureType featureType = FeatureType.None)
        {
            try
            {
                //Set Image
                string imageName = null;
                if (featureType == FeatureType.None)
                {
                    if (featureNominalType == FeatureNominalType.Measured)
                        TreeNodeImages.TREE_NODE_IMAGES_MEASURED.TryGetValue(nodeType, out imageName);
                    else
                        TreeNodeImages.TREE_NODE_IMAGES_NOMINAL.TryGetValue(nodeType, out imageName);
                }
                else
                {
                    if (featureNominalType == FeatureNominalType.Measured)
                        TreeNodeImages.FEATURES_TREE_NODE_IMAGES_MEASURED.TryGetValue(featureType, out imageName);
                    else
                        TreeNodeImages.FEATURES_TREE_NODE_IMAGES_NOMINAL.TryGetValue(featureType, out imageName);
                }

                if (imageName == null)
                {
                    //Default Root
                    TreeNodeImages.TREE_NODE_IMAGES_MEASURED.TryGetValue(NodeType.Root, out imageName);
                }

                Image.Source = new BitmapImage(new Uri("pack://application:,,/src/Images/" + imageName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Unlike Show, there is no fallback icon when the hidden table lacks the key. The icon is
        /// replaced before the label is greyed, so if building the image throws, the label keeps
        /// its colour.
        /// </summary>
        public void Hide(NodeType nodeType, FeatureType featureType = FeatureType.None)
        {
            try
            {
                //Set Image
                string imageName = null;
                if (featureType == FeatureType.None)
                    TreeNodeImages.TREE_NODE_IMAGES_HIDDEN.TryGetValue(nodeType, out imageName);
                else
                    TreeNodeImages.FEATURES_TREE_NODE_IMAGES_HIDDEN.TryGetValue(featureType, out imageName);

                Image.Source = new BitmapImage(new Uri("pack://application:,,/src/Images/" + imageName));

                // Grey at 0.30 opacity marks the row as hidden; Show sets the label back to black
                // at full opacity.
                Label.Foreground = new SolidColorBrush(Colors.Gray)
                {
                    Opacity = 0.30
                };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Uses the same lookup and Root fallback as UpdateUIElement(NodeType, ...), then resets
        /// the label to opaque black, which undoes Hide.
        /// </summary>
        public void Show(NodeType nodeType, FeatureNominalType featureNominalType = FeatureNominalType.Measured, FeatureType featureType = FeatureType.None)
        {
            try
            {
                //Set Image
                string imageName = null;
                if (featureType == FeatureType.None)
                {
                    if (featureNominalType == FeatureNominalType.Measured)
                        TreeNodeImages.TREE_NODE_IMAGES_MEASURED.TryGetValue(nodeType, out imageName);
                    else
                        TreeNodeImages.TREE_NODE_IMAGES_NOMINAL.TryGetValue(nodeType, out imageName);
                }
                else
                {
                    if (featureNominalType == FeatureNominalType.Measured)
                        TreeNodeImages.FEATURES_TREE_NODE_IMAGES_MEASURED.TryGetValue(featureType, out imageName);
                    else
                        TreeNodeImages.FEATURES_TREE_NODE_IMAGES_NOMINAL.TryGetValue(featureType, out imageName);
                }

                if (imageName == null)
                {
                    //Default Root
                    TreeNodeImages.TREE_NODE_IMAGES_MEASURED.TryGetValue(NodeType.Root, out imageName);
                }

                Image.Source = new BitmapImage(new Uri("pack://application:,,/src/Images/" + imageName));
                Label.Foreground = new SolidColorBrush(Colors.Black)
                {
                    Opacity = 1,
                };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public void SetUnsetActive(bool activeNotActive)
        {
            try
            {
                if (activeNotActive)
                {
                    // The chained assignment sets Label first. If Label is null, the exception is
                    // raised before the stored FontWeight changes, so the stored weight stays as
                    // it was.
                    FontWeight = Label.FontWeight = FontWeights.Bold;
                }
                else
                {
                    FontWeight = Label.FontWeight = FontWeights.Normal;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Example: "A" shows the box with the text A in the current weight, "" clears and hides
        /// the box, and null changes nothing. Rows without a BoxLabel only log a warning.
        /// </summary>
        public void UpdateDatumName(string datumName)
        {
            try
            {
                if (BoxLabel == null)
                {
                    LogError.logger.Warn("BoxLabel is null");
                    return;
                }
                if (datumName == null)
                {
                    //This is the base case when we read the configuration file
                    return;
                }
                if (datumName.Length > 0)
                {
                    BoxLabel.Content = datumName;
                    BoxLabel.FontWeight = FontWeight;
                    BoxLabel.Visibility = Visibility.Visible;
                }
                else
                {
                    BoxLabel.Content = "";
                    BoxLabel.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }   
        }
        /// <summary>
        /// Sets the NotConnectedCircle icon for true and the NullScript icon for false, replacing
        /// whatever icon the type lookup chose. Show or UpdateUIElement(NodeType, ...) puts a type
        /// icon back.
        /// </summary>
        public void UpdateBreakpoint(bool breakpoint)
        {
            try
            {
                if (Image == null)
                {
                    LogError.logger.Warn("BoxLabel is null");
                    return;
                }
                if (breakpoint == true)
                {
                    Image.Source = new BitmapImage(new Uri("pack://application:,,/src/Images/CompactModeIcons/NotConnectedCircle.png"));
                }
                else
                {
                    Image.Source = new BitmapImage(new Uri("pack://application:,,/src/Images/MiscIcons/NullScript.png"));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }   //class


}    //namespace
