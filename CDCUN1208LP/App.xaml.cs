namespace DalrivikController {
    using System.Windows;
	
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
	
		public App()
		{
		
		}
		
		protected override void OnStartup(StartupEventArgs e)
		{
			// The base call raises the Startup event, so keep it when adding startup code.
			base.OnStartup(e);
		}
		
		
	}
}
