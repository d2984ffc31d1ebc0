/*
 * A WPF text box that suggests values from completeValueList in a popup list as the user types,
 * for text made of semicolon-separated entries. On each text change, the segment after the last
 * semicolon is matched case-insensitively as a prefix. The matches become the list items, and the
 * popup opens when there are any and closes when there are none. Clicking an item, or pressing
 * Enter or Tab on it, replaces that last segment with the chosen values joined by semicolons. The
 * shared suppressEvent flag stops the popup from reopening or closing while focus moves into the
 * list or the text is set in code. The list handlers are attached in OnApplyTemplate, so list
 * input only takes effect once the template has been applied.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace MeasurePro.Models
{
    public class PredictiveTextBox : TextBox
    {
        /// <summary>
        /// The popup's child, created in the constructor rather than taken from the template, so it
        /// is visible only while the popup is open.
        /// </summary>
        public ListBox ListBox;
        #region variables
        /// <summary>
        /// Defaults to int.MaxValue.
        /// </summary>
        public static readonly DependencyProperty MaxCompletionsProperty =
            DependencyProperty.Register("MaxCompletions",
                typeof(int),
                typeof(PredictiveTextBox),
                new UIPropertyMetadata(int.MaxValue));
        #endregion

        #region public member variables
        /// <summary>
        /// The source of all suggestions; FilterFunc reads it on every text change, so a changed
        /// list takes effect on the next keystroke.
        /// </summary>
        public List<string> completeValueList = new List<string>();
        #endregion

        #region private member variables
        Popup PopUp;
        #endregion

        #region public state variables
        /// <summary>
        /// Set around programmatic focus moves and text changes. While it is true, OpenPopUp does
        /// nothing and OnLostFocus clears it instead of closing the popup.
        /// </summary>
        public bool suppressEvent;
        /// <summary>
        /// True in multi-select mode; SetTextValueBySelection then appends a trailing semicolon so
        /// the next entry can be typed at once.
        /// </summary>
        public bool listOrSingle;
        #endregion

        #region public methods
        /// <summary>
        /// MaxHeight 200 caps the popup list, so longer lists scroll.
        /// </summary>
        public PredictiveTextBox()
        {
            try
            {
                PopUp = new Popup();

                ListBox = new ListBox();
                ListBox.SelectionMode = SelectionMode.Single;
                PopUp.Child = ListBox;
                ListBox.MaxHeight = 200;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        //Switches between single select mode and multi select mode
        public void SwitchListboxToListMode(bool list)
        {
            try
            {
                if (list)
                {
                    listOrSingle = true;
                    ListBox.SelectionMode = SelectionMode.Extended;
                }
                else
                {
                    listOrSingle= false;
                    ListBox.SelectionMode = SelectionMode.Single;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        //Open the popup
        private void OpenPopUp()
        {
            try
            {
                if (PopUp != null && !suppressEvent && !PopUp.IsOpen)
                {
                    PopUp.Width = this.Width;
                    PopUp.PlacementTarget = this;
                    PopUp.IsOpen = true;
                    PopUp.StaysOpen = true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        //Close the popup
        private void ClosePopUp()
        {
            try
            {
                if (PopUp != null && PopUp.IsOpen)
                {
                    PopUp.StaysOpen = false;
                    PopUp.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        //Show or hide the popup
        public void ShowPopup()
        {
            try
            {
                if (ListBox == null || PopUp == null)
                {
                    ClosePopUp();

                }
                else if (ListBox.Items.Count == 0)
                {
                    ClosePopUp();
                }
                else
                {
                    OpenPopUp();
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }
        #endregion

        #region custom getter and setters

        //Maximum suggestions
        public int MaxCompletions
        {
            get { return (int)GetValue(MaxCompletionsProperty); }
            set { SetValue(MaxCompletionsProperty, value); }
        }
        #endregion

        #region virtual methods
        //Filters the suggestions by the text after the last semicolon
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            try
            {
                base.OnTextChanged(e);
                if (ListBox != null && PopUp != null)
                {
                    if (Text != "")
                    {
                        string[] textSplit = Text.Split(';');
                        List<string> suggestions = FilterFunc(textSplit[textSplit.Count() - 1]);
                        ListBox.ItemsSource = suggestions;
                    }
                    else
                    {
                        ListBox.ItemsSource = null;
                    }

                    // Items reflects the ItemsSource that was just assigned, so a filter with no
                    // matches closes the popup.
                    if (ListBox.Items.Count == 0)
                    {
                        ClosePopUp();
                    }
                    else
                    {
                        OpenPopUp();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Preview (tunnelling) events run before the ListBox handles the click or key itself,
        /// which lets the handlers read the selection as it stood before the input.
        /// </summary>
        public override void OnApplyTemplate()
        {
            try
            {
                base.OnApplyTemplate();
                if (ListBox != null)
                {
                    ListBox.PreviewMouseDown += listBox_MouseDown;
                    ListBox.PreviewKeyDown += listBox_KeyDown;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// When a handler has set suppressEvent, this focus loss is expected, for example moving
        /// into the list. The flag is consumed and the popup stays open.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            try
            {
                base.OnLostFocus(e);

                if (suppressEvent)
                {
                    suppressEvent = false;
                    return;
                }

                if (PopUp != null)
                {
                    ClosePopUp();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Escape closes the popup and keeps focus in the text box. Down moves focus into the list
        /// only when this box is the focused element in its scope. suppressEvent is held around the
        /// focus move so that OnLostFocus leaves the popup open.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            try
            {
                base.OnPreviewKeyDown(e);
                var element = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(this));
                if (e.Key == Key.Escape)
                {
                    ClosePopUp();
                    this.Focus();
                }
                else if (e.Key == Key.Down && ListBox != null)
                {
                    if (element == this)
                    {
                        suppressEvent = true;
                        ListBox.Focus();
                        suppressEvent = false;

                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        #endregion

        #region events
        //Event listener for setting the text value when an item in an list box is selected
        private void listBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var DependencyObject = (DependencyObject)e.OriginalSource;

                while ((DependencyObject != null) && !(DependencyObject is ListBoxItem))
                {
                    DependencyObject = VisualTreeHelper.GetParent(DependencyObject);
                }

                if (DependencyObject == null)
                    return;

                var item = ListBox.ItemContainerGenerator.ItemFromContainer(DependencyObject);
                if (item == null)
                    return;

                // With Shift held, nothing is committed. The list box extends its selection, and
                // suppressEvent keeps the popup open through the focus change.
                if (Keyboard.IsKeyDown(Key.LeftShift)||
                    Keyboard.IsKeyDown(Key.RightShift))
                {
                    suppressEvent = true;
                    return;
                }

                // This runs before the list box updates its selection, so the clicked item may not
                // yet be in SelectedItems and is matched by reference instead. Iterating Items
                // keeps list order: with A selected, clicking C gives [A, C].
                List<string> list = new List<string>();

                foreach (var i in ListBox.Items)
                {
                    //Condition: the item is selected or hovered over
                    if (ListBox.SelectedItems.Contains(i) || i == item)
                    {
                        list.Add((string)i);
                    }
                }

                SetTextValueBySelection(list);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        //Event listener for setting the text value when Enter or Tab is pressed on an item in the list box
        private void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter ||
                    e.Key == Key.Return ||
                    e.Key == Key.Tab)
                {
                    var DependencyObject = (DependencyObject)e.OriginalSource;

                    while ((DependencyObject != null) && !(DependencyObject is ListBoxItem))
                    {
                        DependencyObject = VisualTreeHelper.GetParent(DependencyObject);
                    }

                    if (DependencyObject == null)
                        return;

                    var item = ListBox.ItemContainerGenerator.ItemFromContainer(DependencyObject);
                    if (item == null)
                        return;

                    List<string> list = new List<string>();

                    foreach (var i in ListBox.Items)
                    {
                        //Condition: the item is selected or hovered over
                        if (ListBox.SelectedItems.Contains(i) || i == item)
                        {
                            list.Add((string)i);
                        }
                    }

                    SetTextValueBySelection(list);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        #endregion

        #region private methods

        //Filters the complete list of values that can be on the textbox
        private List<string> FilterFunc(string obj)
        {
            List<string> finalList = new List<string>();
            try
            {
                foreach (var value in completeValueList)
                {
                    if (value.ToLower().StartsWith(obj.ToLower()))
                    {
                        finalList.Add(value);
                    }

                }

                ListBox.ItemsSource = finalList;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return finalList;

        }

        //Sets the text value in the form of a list
        private void SetTextValueBySelection(object obj)
        {
            try
            {
                if (PopUp != null)
                {
                    ClosePopUp();
                    //Focus on the textbox after resolving the popup loses focus
                    MeasureProUtilities.InvokeUIAction(() => Focus(), true, DispatcherPriority.Background);
                }


                // This stops the Text assignment below from reopening the popup through
                // OnTextChanged, which still refreshes the items.
                suppressEvent = true;

                var i = 0;
                var text = "";

                List<object> list = (obj as IEnumerable<object>).Cast<object>().ToList();

                //Builds a string of measurements separated by a semicolon
                foreach (var _ in list)
                {
                    text += _;
                    if (i < list.Count - 1)
                    {
                        text += ";";
                    }
                    i++;
                }

                //Splits the text string into an array so that text can be appended to the end
                string[] textSplit = Text.Split(';');

                textSplit[textSplit.Count() - 1] = text;

                i = 0;

                string finalText = "";

                //Appends the text back onto the string
                foreach (var e in textSplit)
                {
                    finalText += e;
                    if (i < textSplit.Count() - 1 || listOrSingle)
                    {
                        finalText += ";";
                    }
                    i++;
                }

                Text = finalText;


                //Start of text cursor changed to end
                Select(Text.Length, 0);

                suppressEvent = false;

                // Clearing the selection means the next pick collects only what is selected from
                // then on.
                ListBox.SelectedIndex = -1;

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        #endregion
    }

}
