/*
 * Opens a web page in the embedded browser when the page is built, choosing the address from the
 * string stored under "AboutWebPage" in the application-wide state. "facebook" selects the
 * Facebook address, and any other stored value selects the Twitter one. If the key is absent,
 * nothing is loaded. Leaving the page overwrites that state value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using QuavaDor;
using AlnoVio;
using System.Device.Location;

namespace AlvoRia
{
    public partial class Facebook : PhoneApplicationPage
    {

        PhoneApplicationService appService = PhoneApplicationService.Current;

        // Constructor
        public Facebook()
        {
            InitializeComponent();

            if (appService.State.ContainsKey("AboutWebPage"))
            {
                String page = (String) appService.State["AboutWebPage"];
                String url;
                if (page == "facebook")
                {
                    url = @"http://www.facebook.com/ExampleSkyMap";
                }
                else
                {
                    url = @"http://twitter.com/ExampleSkyMap";
                }

                webBrowser1.Navigate(new Uri(url, UriKind.Absolute));

            }

        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // This writes an empty string rather than removing the key, so the key is still
            // present the next time the page is constructed.
            appService.State["AboutWebPage"] = "";

        }


    }
}
