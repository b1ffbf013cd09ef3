/*
 * Stand-in for the TapSlideToggle control that the Settings page uses: a switch whose IsChecked
 * raises Checked or Unchecked when it changes, flipped by a tap.
 */
using System.Windows;

namespace Petzold.Phone.Silverlight
{
    public class TapSlideToggle : FrameworkElement
    {
        bool isChecked;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value != isChecked)
                {
                    isChecked = value;
                    (value ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
                }
            }
        }

        public void Tap()
        {
            IsChecked = !IsChecked;
        }
    }
}
