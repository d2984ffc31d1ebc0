/*
 * Lets the user pick two points and an instrument for a scale bar test in a modal window.
 * ScalebarTestsModel supplies the two combo box lists and keeps the two selected indexes from
 * being equal. When it is built from point features, it refills both lists with the names of
 * features measured by the chosen instrument whenever a radio button changes. OnDialogShow blocks
 * in ShowDialog and afterwards reads CancelClicked, which the button handlers set before closing,
 * to decide whether to return the selection or null.
 */
using API.Globals;
using MeasurePro.Properties;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for ScalebarTests.xaml
	/// </summary>
	public partial class ScalebarTests : Window
	{
		private ScalebarTestsModel ScalebarTestsModel;

		/// <summary>
		/// False until Cancel sets it, so closing the window any other way counts as OK and returns
		/// the selection.
		/// </summary>
		private bool CancelClicked;

		public ScalebarTests()
		{
			InitializeComponent();
		}

		public ScalebarTests(List<string> point_names)
		{
			InitializeComponent();
			ScalebarTestsModel = new ScalebarTestsModel(point_names);
			DataContext = ScalebarTestsModel;
			CancelClicked = false;
		}

		public ScalebarTests(List<PointFeature> point_names)
		{
			InitializeComponent();
			ScalebarTestsModel = new ScalebarTestsModel(point_names);
			DataContext = ScalebarTestsModel;
			CancelClicked = false;
		}

		/// <summary>
		/// Returns the two selected point names and the instrument, or null on cancel or on any
		/// error.
		/// </summary>
		public Tuple<List<string>, InstrumentType> OnDialogShow()
		{
			try
			{
				ShowDialog();
				if (!CancelClicked)
				{
					return ScalebarTestsModel.GetSelectedPointsName();
				}
				return null;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return null;
			}
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			CancelClicked = false;
			Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			CancelClicked = true;
			Close();
		}
	}
	/// <summary>
	/// Backing model for the dialog's bindings, raising PropertyChanged so the two combo boxes and
	/// the radio buttons refresh.
	/// </summary>
	public class ScalebarTestsModel : INotifyPropertyChanged
	{
		private List<PointFeature> PointNames;
		private System.Collections.ObjectModel.ObservableCollection<string> _ComboBoxPoint1;
		private int _ComboBoxPoint1IndexSelected;
		private System.Collections.ObjectModel.ObservableCollection<string> _ComboBoxPoint2;
		private int _ComboBoxPoint2IndexSelected;
		private bool _RadioButtonLADAR;
		private bool _RadioButtonRadian;

		/// <summary>
		/// Takes a fixed list of names with no instrument filtering, and both radio buttons stay
		/// false, so GetSelectedPointsName reports LADAR.
		/// </summary>
		public ScalebarTestsModel(List<string> point_names)
		{
			UpdateCombobox(point_names);
		}

		public ScalebarTestsModel(List<PointFeature> point_names)
		{
			PointNames = point_names;
			// Setting this through the property runs UpdateCombobox(), which fills the lists with
			// LADAR features.
			RadioButtonLADAR = true;
		}

		public Tuple<List<string>, InstrumentType> GetSelectedPointsName()
		{
			try
			{
				InstrumentType selected_instrument = InstrumentType.LADAR;
				if (RadioButtonRadian)
				{
					selected_instrument = InstrumentType.LaserTracker;
				}
				// With fewer than two names the second index is out of range, so ElementAt throws
				// and the method logs and returns null.
				return Tuple.Create(new List<string> { ComboBoxPoint1.ElementAt(_ComboBoxPoint1IndexSelected), ComboBoxPoint2.ElementAt(_ComboBoxPoint2IndexSelected) }, selected_instrument);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return null;
			}
		}

		private void UpdateCombobox(List<string> point_names)
		{
			_ComboBoxPoint1 = new System.Collections.ObjectModel.ObservableCollection<string>();
			_ComboBoxPoint2 = new System.Collections.ObjectModel.ObservableCollection<string>();
			foreach (string point_name in point_names)
			{
				_ComboBoxPoint1.Add(point_name);
				_ComboBoxPoint2.Add(point_name);
			}
			// The second index still holds its default 0, so this assignment is refused, but the
			// field is already 0; the next line then sets the second index to 1.
			ComboBoxPoint1IndexSelected = 0;
			ComboBoxPoint2IndexSelected = 1;
		}

		private void UpdateCombobox()
		{
			if (PointNames == null)
			{
				return;
			}
			ComboBoxPoint1 = new System.Collections.ObjectModel.ObservableCollection<string>();
			ComboBoxPoint2 = new System.Collections.ObjectModel.ObservableCollection<string>();
			foreach (var feature in PointNames)
			{
				// A feature is kept when its DeviceUsed matches whichever radio button is set; for
				// example, with LADAR set, only LADAR features are listed.
				if (RadioButtonLADAR && feature.DeviceUsed == InstrumentType.LADAR || RadioButtonRadian && feature.DeviceUsed == InstrumentType.LaserTracker)
				{
					_ComboBoxPoint1.Add(feature.FeatureDetails.FeatureName);
					_ComboBoxPoint2.Add(feature.FeatureDetails.FeatureName);
				}
			}
			// Indexes are reset on the backing fields so the distinct-index rule cannot refuse
			// them, then the view is notified.
			_ComboBoxPoint1IndexSelected = 0;
			_ComboBoxPoint2IndexSelected = 1;
			RaisedPropertyChanged(nameof(ComboBoxPoint1IndexSelected));
			RaisedPropertyChanged(nameof(ComboBoxPoint2IndexSelected));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisedPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public System.Collections.ObjectModel.ObservableCollection<string> ComboBoxPoint1
		{
			get => _ComboBoxPoint1;
			set
			{
				_ComboBoxPoint1 = value;
				RaisedPropertyChanged();
			}
		}

		public int ComboBoxPoint1IndexSelected
		{
			get => _ComboBoxPoint1IndexSelected;
			set
			{
				// A value equal to the other box's index is dropped, yet the change is still
				// raised, so the view rereads the kept index and the box snaps back.
				if (value != ComboBoxPoint2IndexSelected)
				{
					_ComboBoxPoint1IndexSelected = value;
				}
				RaisedPropertyChanged();
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<string> ComboBoxPoint2
		{
			get => _ComboBoxPoint2;
			set
			{
				_ComboBoxPoint2 = value;
				RaisedPropertyChanged();
			}
		}

		public int ComboBoxPoint2IndexSelected
		{
			get => _ComboBoxPoint2IndexSelected;
			set
			{
				if (value != ComboBoxPoint1IndexSelected)
				{
					_ComboBoxPoint2IndexSelected = value;
				}
				RaisedPropertyChanged();
			}
		}

		public bool RadioButtonLADAR
		{
			get => _RadioButtonLADAR;
			set
			{
				_RadioButtonLADAR = value;
				// Each radio change rebuilds both lists and resets the selection to the first and
				// second entries.
				UpdateCombobox();
				RaisedPropertyChanged();
			}
		}

		public bool RadioButtonRadian
		{
			get => _RadioButtonRadian;
			set
			{
				_RadioButtonRadian = value;
				UpdateCombobox();
				RaisedPropertyChanged();
			}
		}
	}
}
