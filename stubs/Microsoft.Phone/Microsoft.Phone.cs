// Stand-in for the phone runtime's Microsoft.Phone types that the app uses (see README.md).
// PhoneHost plays the phone: it raises the service's events and shows the frame's page as text.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
    }

    public class PhoneApplicationFrame : ContentControl
    {
        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Creates the x:Class of the page's XAML in the app's assembly and shows it.
        /// </summary>
        public bool Navigate(Uri source)
        {
            Assembly assembly = Application.Current.GetType().Assembly;
            XElement page = Xaml.Read(assembly, source);
            Type type = page == null ? null : assembly.GetType((string)page.Attribute(XName.Get("Class", Xaml.X)));
            if (type == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            Content = Activator.CreateInstance(type);
            Navigated?.Invoke(this, new NavigationEventArgs());
            return true;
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

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ClosingEventArgs> Closing;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        public void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class MarketplaceReviewTask
    {
        /// <summary>
        /// Stands in for the store's review page: says that it was opened and reaches no store.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("Review page opened for " + Application.Current.GetType().Assembly.GetName().Name + " (stand-in: no store is reached).");
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>
    /// The app only imports this namespace; this empty type makes it exist.
    /// </summary>
    public static class MarketplaceNamespace
    {
    }
}
