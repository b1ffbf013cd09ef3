/*
 * Settings page that shows the app-wide display and sensor flags held on the App object and lets
 * the user change them. The constructor copies each flag into its toggle, and each toggle handler
 * writes "On" or "Off" to its label and the new state back to App, so the App fields always hold
 * the current choice. The reset button restores App defaults and then re-reads them into the
 * toggles. On arrival the page reads saved coordinates from PhoneApplicationService.State. The two
 * social buttons store a choice in that same State before navigating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace AlvoRia
{
    public partial class Settings : PhoneApplicationPage
    {
        /// <summary>
        /// Cached once per page instance; its State dictionary is the shared store read in
        /// OnNavigatedTo and written by the social button handlers.
        /// </summary>
        PhoneApplicationService appService = PhoneApplicationService.Current;
        public Settings()
        {
            // InitializeComponent must run first, because the named toggles are created from XAML
            // there and SetUpToggles would find them null otherwise.
            InitializeComponent();
            SetUpToggles();          
        }

        /// <summary>
        /// Pushes the current App flags into the toggles; called from the constructor and again
        /// after a reset, so the toggles follow App rather than keeping their own state.
        /// </summary>
        private void SetUpToggles()
        {
            NightModeToggle.IsChecked = (Application.Current as App).bNightMode;
            AllowAccelerometerToggle.IsChecked = (Application.Current as App).bManualMode;
            ScreenLockToggle.IsChecked = (Application.Current as App).bScreenLock;
            ShowConstellationToggle.IsChecked = (Application.Current as App).bShowConstellLines;
            ConstellationNamesToggle.IsChecked = (Application.Current as App).bShowConstellNames;
            ShowStarsToggle.IsChecked = (Application.Current as App).bShowStars;
            ShowPlanetsSunAndMoonToggle.IsChecked = (Application.Current as App).bShowPlanetsSunMoon;
            ShowGridToggle.IsChecked = (Application.Current as App).bShowGrid;
            ShowHorizonToggle.IsChecked = (Application.Current as App).bShowHorizonLine;
            AllowLocationServiceToggle.IsChecked = (Application.Current as App).bAllowLocationService;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each handler below follows one pattern: cast the sender to the toggle, set its label to
        /// "On" or "Off", then store the checked state in the matching App field.
        /// </summary>
        private void OnNightMode(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
           NightModeTextBlock.Text = toggle.IsChecked ? "On" : "Off";
           (Application.Current as App).bNightMode = toggle.IsChecked;
        }

        /// <summary>
        /// This toggle reads and writes bManualMode, the same field SetUpToggles loads into
        /// AllowAccelerometerToggle.
        /// </summary>
        private void OnAllowAccelerometer(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
            AllowAccelerometerTextBlock.Text = toggle.IsChecked ? "On" : "Off";
            (Application.Current as App).bManualMode = toggle.IsChecked;
        }
        private void OnScreenLock(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
            ScreenLockTextBlock .Text = toggle.IsChecked ? "On" : "Off";
            (Application.Current as App).bScreenLock = toggle.IsChecked;

            // Disabling user idle detection stops the phone from locking while the page stays
            // unused; turning the toggle off restores normal idle locking.
            if ((Application.Current as App).bScreenLock)
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
            else
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            }
            
        }
        /// <summary>
        /// Stores the state in bShowConstellLines; the names toggle below uses a separate field.
        /// </summary>
        private void OnShowContellation(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
            ShowConstellationTextOn.Text = toggle.IsChecked ? "On" : "Off";
           (Application.Current as App).bShowConstellLines = toggle.IsChecked;
        }
        private void OnShowContellellationNames(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
            ConstellationNamesOn.Text = toggle.IsChecked ? "On" : "Off";
            (Application.Current as App).bShowConstellNames = toggle.IsChecked;
        }

        private void OnShowStars(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
            ShowStarsTextOn.Text = toggle.IsChecked ? "On" : "Off";
            (Application.Current as App).bShowStars = toggle.IsChecked;
        }

        /// <summary>
        /// Sets one flag, bShowPlanetsSunMoon, for planets, sun and moon together.
        /// </summary>
        private void OnShowPlanetsSunAndMoonToggle(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
            ShowPlanetsSunAndMoonOn.Text = toggle.IsChecked ? "On" : "Off";
            (Application.Current as App).bShowPlanetsSunMoon= toggle.IsChecked;
        }

        private void OnShowEquatorialGrid(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
            ShowGridOn.Text = toggle.IsChecked ? "On" : "Off";
            (Application.Current as App).bShowGrid = toggle.IsChecked;
        }
        private void OnShowHorizon(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
            ShowHorizonOn.Text = toggle.IsChecked ? "On" : "Off";
            (Application.Current as App).bShowHorizonLine = toggle.IsChecked;
        }

        private void OnAllowLocationService(object sender, RoutedEventArgs args)
        {
            Petzold.Phone.Silverlight.TapSlideToggle toggle =
                sender as Petzold.Phone.Silverlight.TapSlideToggle;
            AllowLocationServiceOn.Text = toggle.IsChecked ? "On" : "Off";
            (Application.Current as App).bAllowLocationService = toggle.IsChecked;
        }

        /// <summary>
        /// Defaults are restored on App first; SetUpToggles then copies the new values, otherwise
        /// the toggles would keep showing the old choices.
        /// </summary>
        private void OnResetToDefaultButtonClick(object sender, RoutedEventArgs args)
        {
            (Application.Current as App).ResetToDefaultValues();
            SetUpToggles();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The coordinates are shown only when all three keys are present; if any is missing,
            // the text blocks keep their XAML content.
            if (appService.State.ContainsKey("Latitude") &&
                appService.State.ContainsKey("Longitude") &&
                appService.State.ContainsKey("GeoPositionService"))
            {
                // These are unboxing casts, so the stored values must be a boxed double and a
                // boxed bool, or the cast throws.
                double lat = (double)appService.State["Latitude"];
                double lon = (double)appService.State["Longitude"];
                bool geoStatus = (bool)appService.State["GeoPositionService"];

                // F3 rounds to three decimals, e.g. 48.85661 becomes "48.857".
                ShowLatitude.Text = String.Format("{0:F3}", lat);
                ShowLongitude.Text = String.Format("{0:F3}", lon);
                // GeoStatusOn changes only when the flag is true; a false flag leaves its existing
                // text.
                if (geoStatus)
                {
                    GeoStatusOn.Text = "Geo coordinates are obtained";
                }
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
        }

        private void Image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {

        }

        private void facebook_Click(object sender, RoutedEventArgs e)
        {
            // Records which page was chosen before navigating, since both buttons open the same
            // Facebook.xaml and only this stored value tells them apart.
            appService.State["AboutWebPage"] = "facebook";
            NavigationService.Navigate(new Uri("/Facebook.xaml", UriKind.Relative));           
        }

        private void twitter_Click(object sender, RoutedEventArgs e)
        {
            // Same target page as facebook_Click; only the value stored under "AboutWebPage"
            // differs.
            appService.State["AboutWebPage"] = "twitter";
            NavigationService.Navigate(new Uri("/Facebook.xaml", UriKind.Relative));      
        }
    }
}
