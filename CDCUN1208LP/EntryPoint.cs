/*
 * Starts the WPF App inside the Visual Basic single-instance framework, so only one copy runs. A
 * second launch is routed to the running process, which brings its main window to the front.
 */
namespace DalrivikController
{
	using System.Windows; 
	using Microsoft.VisualBasic.ApplicationServices;
	
	/// <summary>
	/// The following code provides single instance for the application.
	/// </summary>
	public class EntryPoint
	{
	    [System.STAThread()]
	    public static void Main(string[] args)
	    {	 
	        SingleInstanceManager manager = new SingleInstanceManager();
	        manager.Run(args);
	     }
	}
	
	
	public class SingleInstanceManager : WindowsFormsApplicationBase
	{
	    App app;
	    
	    public SingleInstanceManager()
	    {
	        IsSingleInstance = true;
	    }
	
	    protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
	    {
	    	app = new App();
	    	app.InitializeComponent();
	    	app.Run();
	        // App.Run blocks until the WPF app exits; returning false then keeps the base class
	        // from starting its own Windows Forms message loop.
	        return false;
	    }
	
	    protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
	    {
	        base.OnStartupNextInstance(eventArgs);
	        App.Current.MainWindow.Activate();
	    }
	}
}
