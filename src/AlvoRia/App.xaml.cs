/*
 * The application object keeps the user's display options as properties and stores them in
 * IsolatedStorageSettings. Application_Launching and Application_Activated call LoadSettings,
 * which uses a default for any missing key. Application_Deactivated and Application_Closing call
 * SaveSettings, which writes every key and then makes one Save call. The constructor also creates
 * the phone frame, whose RootVisual is set only after the first navigation, and an XNA
 * ContentManager plus a GameTimer that pumps FrameworkDispatcher every frame. GetService looks up
 * services in ApplicationLifetimeObjects for IServiceProvider callers, including the
 * ContentManager that is given this App.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using System.Diagnostics;
using System.IO.IsolatedStorage;


namespace AlvoRia
{
    public partial class App : Application, IServiceProvider
    {
        #region Properties
        /// <summary>
        /// Enable Nightmode
        /// </summary>
        public bool bNightMode { get; set; }

        /// <summary>
        /// Use the manual inertial sensors
        /// </summary>
        public bool bManualMode { get; set; }

        /// <summary>
        /// Off and On Screen Rotation
        /// </summary>
        public bool bScreenLock { get; set; }

        /// <summary>
        /// Show constellation lines
        /// </summary>
        public bool bShowConstellLines { get; set; }

        /// <summary>
        /// Show constellation names
        /// </summary>
        public bool bShowConstellNames { get; set; }

        /// <summary>
        /// Show stars
        /// </summary>
        public bool bShowStars { get; set; }

        /// <summary>
        /// Show planets
        /// </summary>
        public bool bShowPlanetsSunMoon { get; set; }

        /// <summary>
        /// Show the grid with RA and DEC
        /// </summary>
        public bool bShowGrid { get; set; }

        /// <summary>
        /// This flag is stored under ShowHorizonLine and defaults to true.
        /// </summary>
        public bool bShowHorizonLine { get; set; }

        /// <summary>
        /// This flag defaults to true when no value is stored.
        /// </summary>
        public bool bAllowLocationService { get; set; }

        /// <summary>
        /// Despite the b prefix this is an int counter. It is loaded and saved,
        /// ResetToDefaultValues leaves it unchanged, and nothing in this class increments it.
        /// </summary>
        public int bNumberOfProgrammStarts { get; set; }
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Gets the Content Manager
        /// </summary>
        public ContentManager Content { get; private set; }
        #endregion


        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;
            InitializeComponent();
            InitializePhoneApplication();
            InitializeXnaApplication();

            // Show graphics profiling information while debugging.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // Disable the application idle detection by setting the UserIdleDetectionMode property of the
                // application's PhoneApplicationService object to Disabled.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }


        /// <summary>
        /// Launching and Activated both reload, so a resumed app picks up the values written on
        /// Deactivated.
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            LoadSettings();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            LoadSettings();
        }

        /// <summary>
        /// Deactivated and Closing both save, because a deactivated app may end without a Closing
        /// event.
        /// </summary>
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            SaveSettings();
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            SaveSettings();
        }

        private void LoadSettings()
        {
            // TryGetValue returns false for an absent key, which selects that setting's default
            // branch.
            IsolatedStorageSettings IsoSettings = IsolatedStorageSettings.ApplicationSettings;
            bool value;

            // NightMode and ManualMode default to false, every other flag defaults to true, and
            // the counter defaults to 0. These defaults must match ResetToDefaultValues.
            if (IsoSettings.TryGetValue("NightMode", out value))
            {
                this.bNightMode = value;
            }
            else
            {
                this.bNightMode = false;
            }
            if (IsoSettings.TryGetValue("ManualMode", out value))
            {
                this.bManualMode = value;
            }
            else
            {
                this.bManualMode = false;
            }
            if (IsoSettings.TryGetValue("ScreenLock", out value))
            {
                this.bScreenLock = value;
            }
            else
            {
                this.bScreenLock = true;
            }
            if (IsoSettings.TryGetValue("ShowConstellationLines", out value))
            {
                this.bShowConstellLines = value;
            }
            else
            {
                this.bShowConstellLines = true;
            }
            if (IsoSettings.TryGetValue("ShowConstellationNames", out value))
            {
                this.bShowConstellNames = value;
            }
            else
            {
                this.bShowConstellNames = true;
            }
            if (IsoSettings.TryGetValue("ShowStars", out value))
            {
                this.bShowStars = value;
            }
            else
            {
                this.bShowStars = true;
            }
            if (IsoSettings.TryGetValue("ShowPlanetsSunMoon", out value))
            {
                this.bShowPlanetsSunMoon = value;
            }
            else
            {
                this.bShowPlanetsSunMoon = true;
            }
            if (IsoSettings.TryGetValue("ShowGrid", out value))
            {
                this.bShowGrid = value;
            }
            else
            {
                this.bShowGrid = true;
            }
            if (IsoSettings.TryGetValue("ShowHorizonLine", out value))
            {
                this.bShowHorizonLine = value;
            }
            else
            {
                this.bShowHorizonLine = true;
            }
            if (IsoSettings.TryGetValue("AllowLocationService", out value))
            {
                this.bAllowLocationService = value;
            }
            else
            {
                this.bAllowLocationService = true;
            }
            // A separate int variable is needed because TryGetValue is generic over its out
            // parameter's type.
            int count;
            if (IsoSettings.TryGetValue("NumberOfProgrammStarts", out count))
            {
                this.bNumberOfProgrammStarts = count;
            }
            else
            {
                this.bNumberOfProgrammStarts = 0;
            }
        }

        /// <summary>
        /// This changes only the values in memory. Nothing reaches storage until SaveSettings runs,
        /// and the start counter is kept as it is.
        /// </summary>
        public void ResetToDefaultValues()
        {
            this.bNightMode = false;
            this.bManualMode = false;
            this.bScreenLock = true;
            this.bShowConstellLines = true;
            this.bShowConstellNames = true;
            this.bShowStars = true;
            this.bShowPlanetsSunMoon = true;
            this.bShowGrid = true;
            this.bShowHorizonLine = true;
            this.bAllowLocationService = true;
        }

        private void SaveSettings()
        {
            // Every key is overwritten on each save, so missing keys are created here. Save then
            // writes the whole store in one call.
            IsolatedStorageSettings IsoSettings = IsolatedStorageSettings.ApplicationSettings;

            // Each key string must match the one in LoadSettings exactly, or the stored value is
            // never read back and the default is used.
            IsoSettings["NightMode"] = this.bNightMode;
            IsoSettings["ManualMode"] = this.bManualMode;
            IsoSettings["ScreenLock"] = this.bScreenLock;
            IsoSettings["ShowConstellationLines"] = this.bShowConstellLines;
            IsoSettings["ShowConstellationNames"] = this.bShowConstellNames;
            IsoSettings["ShowStars"] = this.bShowStars;
            IsoSettings["ShowPlanetsSunMoon"] = this.bShowPlanetsSunMoon;
            IsoSettings["ShowGrid"] = this.bShowGrid;
            IsoSettings["ShowHorizonLine"] = this.bShowHorizonLine;
            IsoSettings["NumberOfProgrammStarts"] = this.bNumberOfProgrammStarts;
            IsoSettings["AllowLocationService"] = this.bAllowLocationService;
            IsoSettings.Save();
        }

        #region Supporting Code
        // Code to execute if a navigation fails
        void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // e.Handled is never set in this handler.
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }
        #endregion
        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // The flag turns a second call into a no-op, so the frame is not recreated and its
            // handlers are not attached twice.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // The handler detaches itself after its first run, so only the first navigation
            // assigns RootVisual.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        #endregion

        #region XNA application initialization

        /// <summary>
        /// Performs application level initialization required by the
        /// XNA Framework.
        /// </summary>
        private void InitializeXnaApplication()
        {
            // Create the ContentManager.
            this.Content = new ContentManager(this, "Content");

            // Create a timer for this page
            GameTimer timer = new GameTimer();
            // Ticking once per frame keeps FrameworkDispatcher.Update running, which XNA framework
            // services need when hosted in a Silverlight app.
            timer.FrameAction += new EventHandler<EventArgs>(FrameworkDispatcherFrameAction);

            // Start the timer
            timer.Start();
        }

        /// <summary>
        /// Event handler for when the Framework dispatcher has an update.
        /// </summary>
        void FrameworkDispatcherFrameAction(object sender, EventArgs e)
        {
            FrameworkDispatcher.Update();
        }

        /// <summary>
        /// Gets a service.
        /// </summary>
        /// <param name="serviceType">The type of service to get.</param>
        /// <returns>The service.</returns>
        /// <remarks>
        /// This method is also an implementation of IServiceProvider.GetService().
        /// </remarks>
        public object GetService(Type serviceType)
        {
            // The first lifetime object assignable to the type wins, so order decides between
            // several matches. When nothing matches, the method throws instead of returning null.
            foreach (object service in this.ApplicationLifetimeObjects)
            {
                if (serviceType.IsAssignableFrom(service.GetType()))
                {
                    return service;
                }
            }

            throw new InvalidOperationException("No object in the ApplicationLifetimeObjects is assignable to " + serviceType);
        }
        #endregion
    }
}
