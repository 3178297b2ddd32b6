// Stand-in of the phone's XAML reader: builds a page's elements from its embedded XAML.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] presentation = { "System.Windows.Controls", "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows" };
        static readonly string[] contentProperties = { "Children", "Items", "Buttons", "Content" };

        internal static void Load(object component, Stream xaml)
        {
            var names = new Dictionary<string, object>();
            Fill(component, XElement.Load(xaml), component, names);
            if (component is FrameworkElement element)
            {
                element.names = names;
            }
        }

        static void Fill(object target, XElement xaml, object root, Dictionary<string, object> names)
        {
            var type = target.GetType();
            foreach (var attribute in xaml.Attributes())
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    names[attribute.Value] = target;
                    if (target is FrameworkElement element)
                    {
                        element.Name = attribute.Value;
                    }
                }
                // Declarations, x: directives, attached properties and theme resources are skipped.
                else if (!attribute.IsNamespaceDeclaration && attribute.Name.Namespace == XNamespace.None
                    && !name.Contains('.') && !attribute.Value.StartsWith("{"))
                {
                    var handler = type.GetEvent(name);
                    if (handler != null)
                    {
                        handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                    }
                    else
                    {
                        var property = type.GetProperty(name) ?? throw new InvalidDataException(type.Name + " has no " + name);
                        property.SetValue(target, Convert(property.PropertyType, attribute.Value));
                    }
                }
            }
            foreach (var child in xaml.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                var property = dot > 0 ? type.GetProperty(child.Name.LocalName.Substring(dot + 1))
                    : contentProperties.Select(type.GetProperty).First(p => p != null);
                foreach (var value in dot > 0 ? child.Elements() : new[] { child })
                {
                    var made = Activator.CreateInstance(Resolve(value.Name));
                    Fill(made, value, root, names);
                    var current = property.GetValue(target);
                    if (current is IDictionary dictionary)
                    {
                        dictionary[(string)value.Attribute(X + "Key") ?? (string)value.Attribute(X + "Name")] = made;
                    }
                    else if (current is IList list)
                    {
                        list.Add(made);
                    }
                    else
                    {
                        property.SetValue(target, made);
                    }
                }
            }
        }

        static Type Resolve(XName name)
        {
            var namespaces = name.NamespaceName.StartsWith("clr-namespace:")
                ? new[] { name.NamespaceName.Substring(14).Split(';')[0] } : presentation;
            return namespaces.Select(n => typeof(Xaml).Assembly.GetType(n + "." + name.LocalName)).First(t => t != null);
        }

        static object Convert(Type type, string text)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Thickness))
            {
                var sides = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                // A two-value Thickness is not read here, because only one or four parts are
                // handled; the phone's XAML also takes two values, one for left and right and one
                // for top and bottom.
                return sides.Length == 1 ? new Thickness(sides[0], sides[0], sides[0], sides[0]) : new Thickness(sides[0], sides[1], sides[2], sides[3]);
            }
            if (type == typeof(Brush))
            {
                // Only named colours become brushes here; the phone's XAML also reads hex forms
                // such as #FFFF0000, which fail here because no Colors property has that name.
                return new SolidColorBrush((Color)typeof(Colors).GetProperty(text).GetValue(null));
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            if (type == typeof(ImageSource))
            {
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            }
            return type == typeof(object) ? text : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
