/*
 * Opens a mobile Wikipedia search for the text stored under WebString in PhoneApplicationService
 * state, and clears WebString and WebRectangle when the page is left.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace AlvoRia
{
    public partial class BrowserPage : PhoneApplicationPage
    {
        private PhoneApplicationService appService = PhoneApplicationService.Current;

        // Constructor
        public BrowserPage()
        {
            InitializeComponent();
            string web_Uri = "http://en.m.wikipedia.org/wiki?search=";
            if (appService.State.ContainsKey("WebString"))
            {
                // The text is appended as is. If the key is absent, the search URL is loaded with
                // no term.
                web_Uri += (string)appService.State["WebString"];
            }

            webBrowser1.Navigate(new Uri(web_Uri, UriKind.Absolute));
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Clearing on leave means the next visit searches only for a WebString set after this
            // one.
            appService.State["WebString"] = "";
            appService.State["WebRectangle"] = null;
        }
    }
}
