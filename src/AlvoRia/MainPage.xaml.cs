/*
 * Shows the start page; its Start button's click handler navigates to the map page at
 * /GamePage.xaml by a relative URI.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace AlvoRia
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        private void playGame(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/GamePage.xaml", UriKind.Relative));
        }
    }
}
