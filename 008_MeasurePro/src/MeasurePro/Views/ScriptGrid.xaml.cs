/*
 * Keeps the selection state of the script lines in MainWinM.ScriptHandle in step with clicks and
 * focus in the trvMenu tree. A plain click selects one line and deselects the rest unless Ctrl is
 * held. A Shift click selects the range from the previous click. Either path also sets
 * CurScriptIdx and ScriptHandle.Parent from the line's command kind. Double click and right-button
 * release hand off to ScriptHandle, and the drop handler resolves the selected lines and a target
 * index from the drop point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using MeasurePro.ViewModels;
using Newtonsoft.Json;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = System.Windows.DragEventArgs;
using DragDropEffects = System.Windows.DragDropEffects;
using System.ServiceModel.Channels;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Views
{
  public partial class ScriptGrid : UserControl
  {
    /// <summary>
    /// Only the constructor taking the model sets this, so the event handlers below rely on that
    /// constructor having been used.
    /// </summary>
    MeasurePro.Models.MainWindowM MainWinM;

    public ScriptViewModel TreeViewModel { get; private set; }

    public FeaturesViewModel FeaturesViewModel { get; set; }

    private bool isDragging;

    public ScriptGrid()
    {
      this.InitializeComponent();
    }

    public ScriptGrid(MeasurePro.Models.MainWindowM _MainWinM)
    {

      MainWinM = _MainWinM;
      this.InitializeComponent();

      // The view model receives the tree control itself rather than working only through bindings.
      this.TreeViewModel = new ScriptViewModel(MainWinM, this.trvMenu);
      this.DataContext = this;
      isDragging = false;
      // The script handle fills trvMenu.Items itself; the view binds only its commands and loop
      // count against this final DataContext.
      this.DataContext = MainWinM.ScriptHandle;
    }

    Point startPoint;
    /// <summary>
    /// Runs on every tree selection change and reads the live keyboard state, so the same click
    /// behaves differently depending on Shift and Ctrl.
    /// </summary>
    private void TreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      MeasurePro.ViewModels.ScriptItemNew tmp = (MeasurePro.ViewModels.ScriptItemNew)this.trvMenu.SelectedItem;
      if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
      {

        //lastClick가 null일 경우, 쉬프트키를 누른 이후에 한번도 실행버튼을 누르지 않은 상태 -> 다중선택 기능 없는 걸로 간주함
        if (lastClick != null)
        {

          int i = MainWinM.ScriptHandle.ScriptLines.IndexOf(lastClick);
          int j = MainWinM.ScriptHandle.ScriptLines.IndexOf(tmp);
          // The range is inclusive in either direction: if lastClick sits at index 5 and the new
          // item at 2, the else branch marks 2, 3, 4 and 5. Earlier selections are left as they
          // are, and CurScriptIdx and Parent are not touched.
          if (i <= j)
          {
            for (int k = i; k <= j; k++)
            {
              MainWinM.ScriptHandle.ScriptLines[k].isSelected = true;
            }
          }
          else
          {
            for (int k = j; k <= i; k++)
            {
              MainWinM.ScriptHandle.ScriptLines[k].isSelected = true;
            }
          }
        }
      }
      else
      {
        // Each line is visited once: the clicked one is selected and becomes current, and every
        // other line is deselected unless Ctrl is held.
        foreach (MeasurePro.ViewModels.ScriptItemNew foo in MainWinM.ScriptHandle.ScriptLines)
        {
          if (tmp == foo)
          {
            foo.isSelected = true;
            MainWinM.ScriptHandle.CurScriptIdx = MainWinM.ScriptHandle.ScriptLines.IndexOf(tmp);

            // A command in ParentList becomes the parent itself. A closing command in EndChildList
            // yields its parent's parent, the level above the block it ends. Any other line yields
            // its own parent, which may be null.
            if (MainWinM.ScriptHandle.ParentList.Contains(tmp.CommandName))
            {
              MainWinM.ScriptHandle.Parent = tmp;
            }
            else if (MainWinM.ScriptHandle.EndChildList.Contains(tmp.CommandName))
            {
              if (tmp.Parent != null)
              {
                MainWinM.ScriptHandle.Parent = tmp.Parent.Parent;
              }
            }
            else
            {
              MainWinM.ScriptHandle.Parent = tmp.Parent;
            }
          }
          else
          {

            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
              foo.isSelected = false;

            }
          }
        }
      }

      // Set after both branches, so every click, Shift clicks included, becomes the anchor for the
      // next Shift range.
      lastClick = tmp;

    }

  

    MeasurePro.ViewModels.ScriptItemNew lastClick;

    /// <summary>
    /// Repeats the plain-click logic for the item that received focus, ignoring Shift. Any
    /// exception is logged and swallowed, so focus changes never propagate an error.
    /// </summary>
    private void ScriptOnTreeNodeGotFocus(object sender, RoutedEventArgs e)
    {
      try
      {
        MeasurePro.ViewModels.ScriptItemNew itemNew = ScriptFindTreeNode(e.OriginalSource as DependencyObject);

        if (itemNew == null)
        {
          return;
        }

        foreach (MeasurePro.ViewModels.ScriptItemNew foo in MainWinM.ScriptHandle.ScriptLines)
        {
          if (itemNew == foo)
          {
            foo.isSelected = true;

            MainWinM.ScriptHandle.CurScriptIdx = MainWinM.ScriptHandle.ScriptLines.IndexOf(itemNew);

            if (MainWinM.ScriptHandle.ParentList.Contains(itemNew.CommandName))
            {
              MainWinM.ScriptHandle.Parent = itemNew;
            }
            else if (MainWinM.ScriptHandle.EndChildList.Contains(itemNew.CommandName))
            {
              if (itemNew.Parent != null)
              {
                MainWinM.ScriptHandle.Parent = itemNew.Parent.Parent;
              }
            }
            else
            {
              MainWinM.ScriptHandle.Parent = itemNew.Parent;
            }
          }
          else
          {

            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
              foo.isSelected = false;

            }
          }
        }
      }
      catch (Exception ex)
      {
        LogError.logger.Error("Exception Message: " + ex.Message);
        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

      }
    }


    /// <summary>
    /// Climbs the visual tree from the event source until it meets a ScriptItemNew. At the root,
    /// GetParent gives null, which is not a Visual, so the search ends with null.
    /// </summary>
    private static MeasurePro.ViewModels.ScriptItemNew ScriptFindTreeNode(DependencyObject dependencyObject)
    {
      if (!(dependencyObject is Visual || dependencyObject is System.Windows.Media.Media3D.Visual3D))
      {
        return null;
      }

      MeasurePro.ViewModels.ScriptItemNew itemNew = dependencyObject as MeasurePro.ViewModels.ScriptItemNew;

      if (itemNew != null)
      {
        return itemNew;
      }


      return ScriptFindTreeNode(VisualTreeHelper.GetParent(dependencyObject));
    }

    /// <summary>
    /// Acts on whatever CurScriptIdx the preceding selection handlers set.
    /// </summary>
    private void ScriptListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      MainWinM.ScriptHandle.ShowCurrentItem();
    }




    #region drag 

    /// <summary>
    /// Returns the nearest ancestor of type T, never the child itself, or null once the root is
    /// passed.
    /// </summary>
    private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
    {
      DependencyObject parentObject = VisualTreeHelper.GetParent(child);
      if (parentObject == null)
      {
        return null;
      }

      T parent = parentObject as T;
      if (parent != null)
      {
        return parent;
      }
      else
      {
        return FindVisualParent<T>(parentObject);
      }
    }

    private void ScriptListBox_PreviewMouseMove(object sender, MouseEventArgs e)
    {
    }

    #endregion

    /// <summary>
    /// Builds a fresh context menu from ScriptHandle on every right-button release, replacing the
    /// previous one.
    /// </summary>
    protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
    {
      this.ContextMenu = MainWinM.ScriptHandle.RightClick();
    }

    private Point _dragStartPoint;

    private void ScriptListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Position is taken relative to the window, because the argument is null.
      _dragStartPoint = e.GetPosition(null);
    }

    /// <summary>
    /// Reacts only when the sender is a ListBoxItem.
    /// </summary>
    private void ScriptListBox_Drop(object sender, DragEventArgs e)
    {
      if (sender is ListBoxItem)
      {
        List<MeasurePro.ViewModels.ScriptItemNew> selectedItems = new List<MeasurePro.ViewModels.ScriptItemNew>();
        // Collects the selected lines in list order, not in click order.
        foreach (MeasurePro.ViewModels.ScriptItemNew _foo in MainWinM.ScriptHandle.ScriptLines)
        {
          if (_foo.isSelected == true)
          {
            selectedItems.Add(_foo);
          }
        }
        // The target line is the DataContext of the StackPanel that directly contains the element
        // under the cursor. Drops elsewhere return early.
        StackPanel targetPanel = VisualTreeHelper.GetParent(e.OriginalSource as DependencyObject) as StackPanel;
        if (targetPanel == null)
        {
          return;
        }
        MeasurePro.ViewModels.ScriptItemNew target = targetPanel.DataContext as MeasurePro.ViewModels.ScriptItemNew;
        // IndexOf yields -1 when the target is null or not among the lines.
        int targetIdx = MainWinM.ScriptHandle.ScriptLines.IndexOf(target);
        MeasurePro.ViewModels.ScriptItemNew targetPar = null;
        foreach (MeasurePro.ViewModels.ScriptItemNew _Item in selectedItems)
        {
          if (_Item.Parent == null || targetPar != _Item.Parent)
          {
            int baseIdx = MainWinM.ScriptHandle.ScriptLines.IndexOf(_Item);
            targetPar = _Item;
          }
          // The index advances once per selected item but stops at Count. With the target at 3,
          // two selected lines and 10 lines in all, targetIdx ends at 5.
          if (targetIdx < MainWinM.ScriptHandle.ScriptLines.Count)
          {
            targetIdx += 1;
          }
        }

      }

    }



    private void MainScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
    }


    private void itemTreeView_MouseDown(object sender, MouseButtonEventArgs e)
    {
    }

    private void treeView_MouseMove(object sender, MouseEventArgs e)
    {

    }
    private void treeView_Drop(object sender, DragEventArgs e)
    {

    }
  }
}
