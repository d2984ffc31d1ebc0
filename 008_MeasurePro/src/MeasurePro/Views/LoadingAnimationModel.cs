/*
 * Shows a loading panel while work runs, as a process-wide singleton. Instead of changing the
 * panel directly, it keeps a reference count and polls it with a System.Timers.Timer.
 * ShowAnimation raises visibility_count and starts the timer, optionally disabling the ribbon and
 * data tree, and HideAnimation lowers the count. The timer callback runs on a thread-pool thread,
 * compares the count with the panel's visibility, and sends the changes to the UI through
 * MeasureProUtilities.InvokeUIAction. SetLoadingAnimationModel must run before ShowAnimation or
 * HideAnimation, because both use Timer. When the count reaches zero, the timer stops itself,
 * hides the panel and re-enables whatever was disabled.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Threading;
using Timer = System.Timers.Timer;

namespace MeasurePro.Views
{
    public class LoadingAnimationModel
    {
        /// <summary>
        /// Number of ShowAnimation calls not yet matched by HideAnimation; HideAnimation never
        /// takes it below zero.
        /// </summary>
        int visibility_count;
        /// <summary>
        /// Set to 1 while a tick is being handled, and in the show and hide branches it stays 1
        /// until the queued UI action clears it. Overlapping ticks return early while it is set.
        /// </summary>
        int inside_timer;
        static LoadingAnimationModel instance;
        private Timer Timer;
        private StackPanel LoadingStackPanel;
        private Ribbon MainRibbon;
        private DataTreeGrid DataTreeGridWindow;
        /// <summary>
        /// Set to 1 only when ShowAnimation disabled the ribbon, so the hide path re-enables only
        /// what it disabled; disable_datatree works the same way for the data tree.
        /// </summary>
        private int disable_ribbon; 
        private int disable_datatree;

        private LoadingAnimationModel() { }

        /// <summary>
        /// Creates the single instance on first access; the private constructor prevents any other
        /// instance from being made.
        /// </summary>
        public static LoadingAnimationModel Instance
        {
            get
            {
                // Create the instance only if condition is true.
                if (LoadingAnimationModel.instance == null)
                {
                    LoadingAnimationModel.instance = new LoadingAnimationModel();
                }
                return LoadingAnimationModel.instance;
            }
        }

        /// <summary>
        /// Creates a 250 ms timer that is enabled straight away and starts with the panel hidden.
        /// With the count at zero, the first tick takes the hide path and disables the timer again.
        /// </summary>
        public void SetLoadingAnimationModel(StackPanel animation, Ribbon MainRibbon, DataTreeGrid dataTreeGridWindow)
        {
            try
            {
                LoadingStackPanel = animation;
                this.MainRibbon = MainRibbon;
                DataTreeGridWindow = dataTreeGridWindow;
                Timer = new Timer();
                Timer.Elapsed += Timer_Elapsed;
                Timer.Interval = 250;
                Timer.Enabled = true;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    LoadingStackPanel.Visibility = Visibility.Hidden;
                }, false);
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        ~LoadingAnimationModel()
        {
            try
            {
                if (Timer != null)
                {
                    Timer.Stop();
                    Timer = null;
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }


        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Without a panel there is nothing to show, so the handler unsubscribes and the
                // timer is discarded.
                if(LoadingStackPanel == null)
                {
                    LogError.logger.Error("LoadingStackPanel is null");
                    Timer.Elapsed -= Timer_Elapsed;
                    if (Timer != null)
                    {
                        Timer.Stop();
                        Timer = null;
                    }
                }
                if (inside_timer == 1)
                {
                    return;
                }
                Interlocked.Exchange(ref inside_timer, 1);
                // All work is done: disabling the timer stops polling until ShowAnimation enables
                // it again. The panel is hidden and the guard released on the UI thread, and then
                // the ribbon and data tree are restored only if their flags say they were
                // disabled.
                if (visibility_count < 1)
                {
                    Timer.Enabled = false;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        LoadingStackPanel.Visibility = Visibility.Hidden;
                        Interlocked.Exchange(ref inside_timer, 0);
                    }, false);
                    if (disable_ribbon == 1)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainRibbon.IsEnabled = true;
                        }, false);
                        Interlocked.Exchange(ref disable_ribbon, 0);
                    }
                    if (disable_datatree == 1)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            DataTreeGridWindow.EnableDisableDataTree(true);
                        }, false);
                        Interlocked.Exchange(ref disable_datatree, 0);
                    }
                }
                else if (visibility_count > 0 && LoadingStackPanel.Dispatcher.Invoke(() => LoadingStackPanel.Visibility) == Visibility.Hidden)
                {
                    // Work is pending but the panel is still hidden; its Visibility is read
                    // through the Dispatcher because a WPF property can't be read from the timer
                    // thread. The timer is paused around the UI call and then re-enabled, so a
                    // later tick can notice when the count reaches zero.
                    Timer.Enabled = false;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        LoadingStackPanel.Visibility = Visibility.Visible;
                        Interlocked.Exchange(ref inside_timer, 0);
                    }, false);
                    Timer.Enabled = true;
                }
                else
                {
                    // Count is positive and the panel is already visible, so there is nothing to
                    // change; only the guard is released.
                    Interlocked.Exchange(ref inside_timer, 0);
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Only the call that finds the timer disabled, meaning the first one after the panel was
        /// fully hidden, applies the disable arguments. For example, ShowAnimation(true) followed
        /// by ShowAnimation(false, true) while the timer runs disables the ribbon but leaves the
        /// data tree enabled.
        /// </summary>
        public void ShowAnimation(bool disable_ribbon = false, bool disableDataTree = false)
        {
            try
            {
                Interlocked.Increment(ref visibility_count);
                if (visibility_count > 0 && !Timer.Enabled)
                {
                    Timer.Enabled = true;
                    if (disable_ribbon)
                    {
                        // The parameter has the same name as the field, so this. is needed to set
                        // the field.
                        Interlocked.Exchange(ref this.disable_ribbon, 1);
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainRibbon.IsEnabled = false;
                        }, false);
                    }
                    if (disableDataTree)
                    {
                        Interlocked.Exchange(ref disable_datatree, 1);
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            DataTreeGridWindow.EnableDisableDataTree(false);
                        }, false);
                    }
                }
                // With three or more outstanding callers, polling slows to 1000 ms. Nothing here
                // puts it back to 250 ms; only SetLoadingAnimationModel does.
                if (visibility_count > 2)
                {
                    Timer.Interval = 1000;
                }
                // Frame 1 of the stack trace is the method that called ShowAnimation, so the log
                // shows which caller asked for the animation.
                LogError.logger.Info("Calling Function name: " + new StackTrace().GetFrame(1).GetMethod().Name + ". disable_ribbon: " + disable_ribbon + ". disableDataTree: " + disableDataTree + ". Visibility_count:" + visibility_count + "  Timer.Enabled: " + Timer.Enabled);
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Does not touch the UI itself: the next timer tick hides the panel once the count reaches
        /// zero. For example, a count of 2 becomes 1 and the interval becomes 1000 ms; the final
        /// call brings it to 0, and the panel hides within about a second.
        /// </summary>
        public void HideAnimation()
        {
            try
            {
                // Calls with no outstanding ShowAnimation return here, so extra hides cannot make
                // the count negative.
                if (visibility_count < 1)
                {
                    return;
                }
                else
                {
                    Interlocked.Decrement(ref visibility_count);

                    if (visibility_count == 1)
                    {
                        Timer.Interval = 1000;
                    }
                }
                LogError.logger.Info("Calling Function name: " + new StackTrace().GetFrame(1).GetMethod().Name + ", visibility_count: " + visibility_count + ", Timer.Enabled: " + Timer.Enabled);
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Clears all outstanding requests at once; if the timer is still running, the next tick
        /// hides the panel and restores any disabled controls.
        /// </summary>
        public void ResetHideAnimation()
        {
            try
            {
                visibility_count = 0;
                LogError.logger.Info("visibility_count set to zero.");
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }
    }
}
