/*
 * Stand-in for the phone's own Silverlight parts (Microsoft.Phone.Controls and .Shell): the page
 * base, the frame that builds a page from the .xaml file its address names, the web browser (which
 * only records and prints the address it is sent to; no browser is rebuilt) and the application
 * service with its lifetime events, raised by the phone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public NavigationService NavigationService { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    public class PhoneApplicationFrame : FrameworkElement
    {
        readonly Stack<KeyValuePair<Uri, PhoneApplicationPage>> backStack = new Stack<KeyValuePair<Uri, PhoneApplicationPage>>();

        public PhoneApplicationFrame()
        {
            NavigationService = new NavigationService(this);
        }

        NavigationService NavigationService { get; set; }

        public PhoneApplicationPage Content { get; private set; }
        public Uri CurrentSource { get; private set; }
        public bool CanGoBack { get { return backStack.Count > 0; } }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// As on the phone, the page is shown once the current UI work is done: the page that the
        /// address's .xaml declares is built, the page left gets OnNavigatedFrom, the new one
        /// OnNavigatedTo, and Navigated is raised.
        /// </summary>
        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() =>
            {
                PhoneApplicationPage page;
                try
                {
                    Type type = Application.Current.GetType().Assembly.GetType(PageClass(source));
                    page = (PhoneApplicationPage)Activator.CreateInstance(type);
                }
                catch (Exception e) when (e is ArgumentNullException || e is FileNotFoundException)
                {
                    NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source, e));
                    return;
                }
                if (Content != null)
                {
                    backStack.Push(new KeyValuePair<Uri, PhoneApplicationPage>(CurrentSource, Content));
                }
                Show(source, page);
            });
            return true;
        }

        /// <summary>
        /// Returns to the page instance that was left, as the phone's Back key does.
        /// </summary>
        public void GoBack()
        {
            // The page is swapped at once inside this call. On the phone, and in Navigate here,
            // going back completes later on the UI thread.
            KeyValuePair<Uri, PhoneApplicationPage> previous = backStack.Pop();
            Show(previous.Key, previous.Value);
        }

        void Show(Uri source, PhoneApplicationPage page)
        {
            NavigationEventArgs e = new NavigationEventArgs(page, source);
            PhoneApplicationPage left = Content;
            Content = page;
            CurrentSource = source;
            page.NavigationService = NavigationService;
            if (left != null)
            {
                left.OnNavigatedFrom(e);
            }
            page.OnNavigatedTo(e);
            Navigated?.Invoke(this, e);
        }

        static string PageClass(Uri source)
        {
            Stream stream = Application.Current.GetType().Assembly.GetManifestResourceStream(source.OriginalString.TrimStart('/'));
            if (stream == null)
            {
                throw new FileNotFoundException("No page at " + source);
            }
            using (stream)
            {
                return (string)XElement.Load(stream).Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
            }
        }
    }

    public class WebBrowser : FrameworkElement
    {
        public Uri Source { get; private set; }

        public void Navigate(Uri uri)
        {
            Source = uri;
            Console.WriteLine("Browser: " + uri);
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        IdleDetectionMode userIdleDetectionMode;

        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();

        public IdleDetectionMode UserIdleDetectionMode
        {
            get { return userIdleDetectionMode; }
            set
            {
                if (value != userIdleDetectionMode)
                {
                    Console.WriteLine("Idle detection: " + value);
                }
                userIdleDetectionMode = value;
            }
        }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public void Launch()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        public void Activate()
        {
            Activated?.Invoke(this, new ActivatedEventArgs());
        }

        public void Deactivate()
        {
            // Nothing is torn down here, so pages, static fields and State all survive until
            // Activate. A phone may end the process in between, keeping only State and the page
            // history.
            Deactivated?.Invoke(this, new DeactivatedEventArgs());
        }

        public void Close()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }
}
