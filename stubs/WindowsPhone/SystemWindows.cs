/*
 * Stand-in for the Silverlight core of the Windows Phone platform (System.Windows and its
 * Controls, Navigation, Input and Threading parts): only the members the app calls. The element
 * tree is built from the pages' XAML by Application.LoadComponent; layout and themes are not
 * rebuilt, and every element reports the phone screen, 480 x 800, as its size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Builds the elements of a XAML file embedded in the component's assembly
        /// ("/Assembly;component/File.xaml"), sets their plain attributes, registers their x:Name in
        /// the component and hooks each event attribute to the component's handler of that name.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            using (Stream stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                Build(XElement.Load(stream), component, component);
            }
        }

        static void Build(XElement element, object target, object component)
        {
            // Only x:Name and plain attributes without a dot are used. Attached properties such as
            // Grid.Row and attributes of other namespaces are skipped, where Silverlight applies
            // them.
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name == x + "Name" && component is FrameworkElement root)
                {
                    root.NameScope[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace == XNamespace.None && !name.Contains('.'))
                {
                    EventInfo handler = target.GetType().GetEvent(name);
                    PropertyInfo property = target.GetType().GetProperty(name);
                    if (handler != null)
                    {
                        handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                    }
                    else if (property != null && property.CanWrite && !attribute.Value.StartsWith("{"))
                    {
                        // Values in braces, such as bindings and resource references, stay unset,
                        // while Silverlight evaluates them as markup extensions. The rest go
                        // through Convert.ChangeType rather than XAML type converters.
                        property.SetValue(target, Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                    }
                }
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (!name.Contains('.'))
                {
                    Build(child, Activator.CreateInstance(Resolve(child.Name)), component);
                }
                else if (target.GetType().GetProperty(name.Substring(name.IndexOf('.') + 1))?.GetValue(target) is IList list)
                {
                    foreach (XElement item in child.Elements())
                    {
                        object created = Activator.CreateInstance(Resolve(item.Name));
                        Build(item, created, component);
                        list.Add(created);
                    }
                }
            }
        }

        /// <summary>
        /// The default XAML namespace holds System.Windows.Controls; a "clr-namespace:" one names
        /// its CLR namespace.
        /// </summary>
        static Type Resolve(XName name)
        {
            string clr = name.NamespaceName.StartsWith("clr-namespace:")
                ? name.NamespaceName.Substring(14).Split(';')[0]
                : "System.Windows.Controls";
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clr + "." + name.LocalName)).First(t => t != null);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class DependencyObject
    {
        static readonly Dispatcher ui = new Dispatcher();

        public Dispatcher Dispatcher { get { return ui; } }
    }

    public class UIElement : DependencyObject
    {
        /// <summary>
        /// This is fixed at the phone screen for every element, where Silverlight reports each
        /// element's size from layout.
        /// </summary>
        public Size RenderSize { get { return new Size(480, 800); } }
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>
        /// The elements that this element's XAML names, in the order of the file.
        /// </summary>
        public IDictionary<string, object> NameScope { get; } = new Dictionary<string, object>();

        public double ActualWidth { get { return RenderSize.Width; } }
        public double ActualHeight { get { return RenderSize.Height; } }

        public object FindName(string name)
        {
            object found;
            NameScope.TryGetValue(name, out found);
            return found;
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            // This prints the text and returns at once, where Silverlight shows a modal box and
            // returns the button pressed.
            Console.WriteLine("MessageBox: " + messageBoxText);
        }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Grid : FrameworkElement
    {
    }

    public class StackPanel : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Button : FrameworkElement
    {
        public object Content { get; set; }

        public event RoutedEventHandler Click;

        /// <summary>
        /// A tap on the button raises Click.
        /// </summary>
        public void Tap()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }
}

namespace System.Windows.Input
{
    public class ManipulationDeltaEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The phone's UI thread: work handed to BeginInvoke waits in a queue that the phone's frame
    /// loop runs.
    /// </summary>
    public class Dispatcher
    {
        static readonly Queue<Action> queue = new Queue<Action>();

        /// <summary>
        /// Queued actions run only when RunQueued is called, not by a UI thread loop as on the
        /// phone. BeginInvoke returns nothing here, where Silverlight returns a
        /// DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            queue.Enqueue(a);
        }

        public static void RunQueued()
        {
            while (queue.Count > 0)
            {
                queue.Dequeue()();
            }
        }
    }
}
