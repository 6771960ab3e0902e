// Stand-in for the phone (see README.md): it starts the app as the phone does, delivers taps to
// the page's elements by name and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BlackJackMe;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    public class Phone
    {
        public App App { get; private set; }

        public FrameworkElement Page => (FrameworkElement)App.RootFrame.Content;

        /// <summary>
        /// Creates the app, raises Launching and opens the start page that the app's manifest names.
        /// </summary>
        public void Start()
        {
            App = new App();
            PhoneApplicationService.Current.RaiseLaunching();
            App.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        public T Find<T>(string name) where T : class
        {
            return Page.FindName(name) as T;
        }

        /// <summary>
        /// Taps the element of that x:Name: a button gets Click, any other element Tap. A hidden
        /// element can't be touched, so the tap is refused with one line.
        /// </summary>
        public bool Tap(string name)
        {
            var element = Find<UIElement>(name);
            if (element == null || !Visible().Contains(element))
            {
                Console.WriteLine(element == null ? "No element is named " + name + "." : name + " is hidden and can't be tapped.");
                return false;
            }
            try
            {
                if (element is ButtonBase button)
                    button.RaiseClick();
                else
                    element.RaiseTap();
            }
            catch (Exception) when (Application.Current.RaiseUnhandledException())
            {
            }
            return true;
        }

        /// <summary>
        /// The elements that can be seen, in page order: none inside a collapsed one.
        /// </summary>
        public List<UIElement> Visible()
        {
            var visible = new List<UIElement>();
            Walk(Page, visible);
            return visible;
        }

        static void Walk(UIElement element, List<UIElement> visible)
        {
            if (element.Visibility == Visibility.Collapsed)
                return;
            visible.Add(element);
            if (element is Panel panel)
                panel.Children.ForEach(child => Walk(child, visible));
            else if (element is ContentControl control && control.Content is UIElement content)
                Walk(content, visible);
        }

        public string Screen()
        {
            var lines = new List<string> { "----" };
            foreach (var element in Visible().OfType<FrameworkElement>())
            {
                if (element is TextBlock text)
                    lines.Add(text.Name + ": " + text.Text);
                else if (element is Image image)
                    lines.Add(image.Name + ": " + image.Source?.UriSource);
                else if (element is ButtonBase button)
                    lines.Add(button.Name + ": [" + button.Content + "]");
            }
            return string.Join(Environment.NewLine, lines);
        }

        public void Close()
        {
            PhoneApplicationService.Current.RaiseClosing();
        }
    }
}
