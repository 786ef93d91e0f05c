using System.Windows;

namespace WiFiExplorer
{
	/// <summary>
	/// Lógica de interacción para ProgressBox.xaml
	/// </summary>
	public partial class ProgressBox : Window
	{
		/// <summary>
		/// Only sets up the XAML; the caller fills the icon, message and owner.
		/// </summary>
		public ProgressBox()
		{
			// Required before AppIconImage, Message or pbStatus can be used.
			InitializeComponent();
		}
	}
}
