// Stand-in for the Windows Phone SDK: the XAML reader behind Application.LoadComponent. The root element is the
// component itself; elements become the stand-in's objects, events are joined to the component's methods and the
// properties the stand-in has are set; look-and-layout attributes that it has not are passed over.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace WindowsPhone
{
    internal static class XamlReader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] Presentation = { "System.Windows.Controls", "System.Windows.Shapes", "System.Windows" };

        internal static XElement Read(Assembly assembly, string xaml)
        {
            using (Stream stream = assembly.GetManifestResourceStream(xaml))
            {
                return XElement.Load(stream);
            }
        }

        internal static Type ClassOf(Assembly assembly, string xaml)
        {
            return assembly.GetType((string)Read(assembly, xaml).Attribute(X + "Class"));
        }

        internal static void Load(object component, Uri resourceLocator)
        {
            string location = resourceLocator.OriginalString;
            Dictionary<string, object> names = new Dictionary<string, object>();
            Fill(component, Read(component.GetType().Assembly, location.Substring(location.IndexOf("component/") + 10)), component, names);
            if (component is FrameworkElement root)
            {
                root.Names = names;
            }
        }

        private static void Fill(object target, XElement element, object component, Dictionary<string, object> names)
        {
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name.Namespace == X)
                {
                    if (name == "Name")
                    {
                        names[attribute.Value] = target;
                        ((FrameworkElement)target).Name = attribute.Value;
                    }
                }
                else if (name.Contains('.'))
                {
                    // an attached property, Owner.Property, set through the owner's SetProperty
                    MethodInfo set = TypeOf(attribute.Name.Namespace, name.Split('.')[0]).GetMethod("Set" + name.Split('.')[1]);
                    set?.Invoke(null, new[] { target, Convert(attribute.Value, set.GetParameters()[1].ParameterType) });
                }
                else if (target.GetType().GetEvent(name) is EventInfo e)
                {
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, component, attribute.Value));
                }
                else if (target.GetType().GetProperty(name) is PropertyInfo property && property.CanWrite)
                {
                    object value = Convert(attribute.Value, property.PropertyType);
                    if (value != null)
                    {
                        property.SetValue(target, value);
                    }
                }
            }

            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    // a property element, Type.Property: its elements fill that collection
                    IList collection = (IList)target.GetType().GetProperty(child.Name.LocalName.Split('.')[1]).GetValue(target);
                    foreach (XElement item in child.Elements())
                    {
                        collection.Add(Create(item, component, names));
                    }
                }
                else if (target is Panel panel)
                {
                    panel.Children.Add((UIElement)Create(child, component, names));
                }
                else
                {
                    target.GetType().GetProperty("Content").SetValue(target, Create(child, component, names));
                }
            }
        }

        private static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            object created = Activator.CreateInstance(TypeOf(element.Name.Namespace, element.Name.LocalName));
            Fill(created, element, component, names);
            return created;
        }

        private static Type TypeOf(XNamespace ns, string name)
        {
            string clr = ns.NamespaceName.StartsWith("clr-namespace:") ? ns.NamespaceName.Substring(14).Split(';')[0] : null;
            return (clr != null ? new[] { clr } : Presentation).Select(n => typeof(XamlReader).Assembly.GetType(n + "." + name)).FirstOrDefault(t => t != null)
                ?? throw new InvalidOperationException("the XAML names an unknown type: " + name);
        }

        private static object Convert(string text, Type type)
        {
            // Every attribute value in braces, Binding included, gives null here, so the property
            // is left at its default; the Windows Phone parser evaluates such markup extensions
            // instead.
            if (text.StartsWith("{"))
            {
                return null; // {StaticResource …}: look only
            }
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type == typeof(double))
            {
                return double.Parse(text, CultureInfo.InvariantCulture);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            return type == typeof(ImageSource) ? new BitmapImage(new Uri(text, UriKind.Relative)) : null;
        }
    }
}
