// Stand-in for the phone runtime's XAML reader (see README.md): it builds the elements that
// the app's XAML declares, sets their values and hooks their events to the component.
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        internal const string X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// Reads "/Assembly;component/Path.xaml" or "/Path.xaml" from the assembly's embedded
        /// resources, or gives null when it has no such XAML.
        /// </summary>
        internal static XElement Read(Assembly assembly, Uri uri)
        {
            string path = uri.OriginalString.Split(";component")[^1].TrimStart('/');
            using (Stream stream = assembly.GetManifestResourceStream(path))
            {
                return stream == null ? null : XElement.Load(stream);
            }
        }

        /// <summary>
        /// Sets the element's attributes on target and adds its children. Events are hooked to
        /// the component's methods, and x:Name registers the element for the component's FindName.
        /// </summary>
        internal static void Fill(object target, XElement element, object component)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.IsNamespaceDeclaration || value.StartsWith("{"))
                    continue;
                if (attribute.Name.NamespaceName == X)
                {
                    if (name == "Name")
                    {
                        ((FrameworkElement)target).Name = value;
                        ((FrameworkElement)component).names[value] = target;
                    }
                    continue;
                }
                EventInfo evt = target.GetType().GetEvent(name);
                PropertyInfo property = target.GetType().GetProperty(name);
                if (evt != null)
                    evt.AddEventHandler(target, Delegate.CreateDelegate(evt.EventHandlerType, component, value));
                else if (property != null && property.CanWrite)
                    property.SetValue(target, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value)
                        : property.PropertyType == typeof(BitmapImage) ? new BitmapImage(new Uri(value, UriKind.Relative))
                        : value);
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    // A property element: only a collection property takes its children.
                    if (target.GetType().GetProperty(name.Substring(name.IndexOf('.') + 1))?.GetValue(target) is IList list)
                        foreach (XElement item in child.Elements())
                            list.Add(Create(item, component));
                }
                else if (target is Panel panel)
                    panel.Children.Add((UIElement)Create(child, component));
                else
                    ((ContentControl)target).Content = Create(child, component);
            }
        }

        static object Create(XElement element, object component)
        {
            string ns = element.Name.NamespaceName;
            ns = ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "System.Windows.Controls";
            object target = Activator.CreateInstance(typeof(Xaml).Assembly.GetType(ns + "." + element.Name.LocalName, true));
            Fill(target, element, component);
            return target;
        }
    }
}
