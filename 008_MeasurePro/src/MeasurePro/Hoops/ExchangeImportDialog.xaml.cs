using System;
using System.Windows;
using System.Windows.Threading;

namespace MeasurePro.Hoops
{
    /// <summary>
    /// Progress window of an HPS Exchange CAD import. The loader creates it on the UI thread, hands it the
    /// import notifier (Initialize) and, after notifier.Wait(), reads Cancelled and closes it itself.
    /// </summary>
    public partial class ExchangeImportDialog : Window
    {
        /// <summary>True: the window stays open when the import ends (the loader closes it).</summary>
        public bool keep_dialog_open;

        /// <summary>Set by the Cancel button; the loader stops and discards the import when it reads true.</summary>
        public bool Cancelled { get; private set; }

        private HPS.Exchange.ImportNotifier notifier;
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };

        public ExchangeImportDialog(Window owner)
        {
            InitializeComponent();
            Owner = owner;
            timer.Tick += (s, e) => UpdateStatus();
            Closed += (s, e) => timer.Stop();
        }

        /// <summary>Starts showing the progress the notifier reports until the import leaves InProgress.</summary>
        public void Initialize(HPS.Exchange.ImportNotifier importNotifier)
        {
            notifier = importNotifier;
            UpdateStatus();
            if (notifier != null && notifier.Status() == HPS.IOResult.InProgress)
                timer.Start();
        }

        private void UpdateStatus()
        {
            if (notifier == null)
                return;
            HPS.IOResult status = notifier.Status(out float percent);
            ImportProgress.Value = percent;
            StatusText.Text = status == HPS.IOResult.InProgress ? string.Format("Loading... {0:F0}%", percent) : status.ToString();
            if (status == HPS.IOResult.InProgress)
                return;
            timer.Stop();
            if (!keep_dialog_open && IsLoaded)
                Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Cancelled = true;
            CancelButton.IsEnabled = false;
            StatusText.Text = "Cancelling...";
        }
    }
}
