namespace WiFiExplorer
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using WiFiExplorer.Converters;
	using WiFiExplorer.Properties;

	/// <summary>
	/// Interaction logic for NetworkDetails.xaml
	/// </summary>
	public partial class NetworkDetails : UserControl
	{
		private Network _network;

		public NetworkDetails()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The network shown; null shows nothing.
		/// </summary>
		public Network Network
		{
			get
			{
				return this._network;
			}
			set
			{
				this._network = value;
				this.DetailsGrid.Visibility = this._network != null ? Visibility.Visible : Visibility.Hidden;

				if (this._network != null)
				{
					// The signal is drawn in the network's own colour, as in the spectrum plots.
					this.SignalPlot.ForegroundColor = this._network.Color;
				}

				this.Refresh();
			}
		}

		/// <summary>
		/// The snapshots the signal over time is read from.
		/// </summary>
		public ScanSession ScanSession { get; set; }

		/// <summary>
		/// Set while scanning; the plot then marks its right edge as "Now".
		/// </summary>
		public bool IsLive { get; set; }

		/// <summary>
		/// Shows the signal up to the given time, such as now while scanning or the last
		/// snapshot of a file.
		/// </summary>
		public void Refresh(DateTime referenceDateTime)
		{
			this.SignalPlot.ReferenceDateTime = referenceDateTime;
			this.Refresh();
		}

		public void Refresh()
		{
			this.PropertiesItemsControl.ItemsSource = this.PropertiesForNetwork();

			this.SignalPlot.IsLive = this.IsLive;
			this.SignalPlot.DataPoints = this.DataPointsForNetwork();
			this.SignalPlot.Refresh();
		}

		/// <summary>
		/// One point per snapshot within the plot's time interval before the reference time. A
		/// snapshot that does not hold the network gives -120 dBm, which the plot shows as "No
		/// Data". The network is found by BSSID and frequency, as the main window keys its rows.
		/// </summary>
		private List<SignalDataPoint> DataPointsForNetwork()
		{
			var dataPoints = new List<SignalDataPoint>();

			if (this.Network != null && this.ScanSession != null)
			{
				DateTime end = this.SignalPlot.ReferenceDateTime;
				DateTime start = end - this.SignalPlot.TimeInterval;

				foreach (var results in this.ScanSession.Results)
				{
					if (results.Timestamp < start || results.Timestamp > end)
					{
						continue;
					}

					var scanNetwork = results.Networks.FirstOrDefault(x => string.Equals(x.Bssid, this.Network.Bssid, StringComparison.OrdinalIgnoreCase) && x.Frequency == this.Network.Frequency);
					dataPoints.Add(new SignalDataPoint(scanNetwork != null ? scanNetwork.Rssi : Constants.NoRssiData, results.Timestamp));
				}
			}

			return dataPoints;
		}

		/// <summary>
		/// The main properties of the network as name and text, the signal in the units of the
		/// settings.
		/// </summary>
		private List<KeyValuePair<string, string>> PropertiesForNetwork()
		{
			var properties = new List<KeyValuePair<string, string>>();
			var network = this.Network;

			if (network != null)
			{
				properties.Add(new KeyValuePair<string, string>("SSID", network.Ssid));
				properties.Add(new KeyValuePair<string, string>("BSSID", network.Bssid));
				properties.Add(new KeyValuePair<string, string>("Vendor", network.Vendor));
				properties.Add(new KeyValuePair<string, string>("Channel", network.Channel.ToString()));
				properties.Add(new KeyValuePair<string, string>("Channel Width", ConvertToString(new ChannelWidthToStringConverter(), network.ChannelWidth)));
				properties.Add(new KeyValuePair<string, string>("Frequency", $"{network.Frequency} MHz"));
				properties.Add(new KeyValuePair<string, string>("Security", ConvertToString(new SecurityModeToShortStringConverter(), network.SecurityMode)));
				properties.Add(new KeyValuePair<string, string>("Mode", ConvertToString(new PhyModeToStringConverter(), network.PhyMode)));
				properties.Add(new KeyValuePair<string, string>("Max Rate", ConvertToString(new RateToStringConverter(), network.MaxRate)));
				properties.Add(new KeyValuePair<string, string>("Signal", Settings.Default.Units == Constants.UnitsPercentage ? $"{network.RssiAsPercentage}%" : $"{network.Rssi} dBm"));
			}

			return properties;
		}

		private static string ConvertToString(IValueConverter converter, object value)
		{
			return converter.Convert(value, typeof(string), string.Empty, CultureInfo.InvariantCulture) as string;
		}
	}
}
