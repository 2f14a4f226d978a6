// Stand-in for the Welririx framework (Welririx.UI.Web): builds a view from its markup file as ASP.NET does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	/// <summary>
	/// An open view: its code-behind, its controls and the applet it belongs to.
	/// </summary>
	internal class View
	{
		public string File;
		public object Form;
		public VisualApplet Applet;
		public readonly List<WebControl> Controls = new List<WebControl>();

		public Page Page
		{
			get { return (Page)Form; }
		}

		/// <summary>
		/// Every control, those of containers included.
		/// </summary>
		public IEnumerable<WebControl> All()
		{
			return Walk(Controls);
		}

		private static IEnumerable<WebControl> Walk(IEnumerable<WebControl> controls)
		{
			return controls.SelectMany(c => new[] { c }.Concat(Walk(c.Controls)));
		}
	}

	internal static class ViewBuilder
	{
		/// <summary>
		/// Finds the view by its file name under the family folder of the web root (the assemblies' folder),
		/// creates its Inherits class, a control for each element of a registered tag prefix with its attributes
		/// set, sets the code-behind's fields of the controls' ids, then runs its Init and Load.
		/// </summary>
		public static View Build(string url, VisualApplet applet)
		{
			string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url.Split('/')[0]);
			string path = Directory.GetFiles(folder, Path.GetFileName(url), SearchOption.AllDirectories).First();
			string markup = File.ReadAllText(path);
			string inherits = Regex.Match(markup, "Inherits=\"([^\"]+)\"").Groups[1].Value;
			View view = new View { File = Path.GetFileName(path), Applet = applet };
			view.Form = Activator.CreateInstance(inherits.Length > 0 ? ServerApplication.FindType(inherits) : typeof(System.Web.UI.UserControl));
			Page page = view.Form as Page;
			if (page != null)
			{
				page.WebSession = applet.WebSession;
			}

			string prefixes = string.Concat(Regex.Matches(markup, "<%@\\s*Register TagPrefix=\"(\\w+)\" Namespace=\"([\\w.]+)\"")
				.Cast<Match>().Select(m => " xmlns:" + m.Groups[1].Value + "=\"" + m.Groups[2].Value + "\""));
			XmlDocument document = new XmlDocument();
			document.LoadXml("<view" + prefixes + ">" + Regex.Replace(markup, "<%.*?%>", string.Empty, RegexOptions.Singleline) + "</view>");
			List<WebControl> declared = new List<WebControl>();
			AddControls(document.DocumentElement, null, view, declared);

			foreach (WebControl control in declared.Where(c => c.ID != null))
			{
				FieldInfo field = view.Form.GetType().GetField(control.ID, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null && field.FieldType.IsInstanceOfType(control))
				{
					field.SetValue(view.Form, control);
				}
			}
			foreach (string step in new[] { "OnInit", "OnLoad" })
			{
				typeof(System.Web.UI.Control).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view.Form, new object[] { EventArgs.Empty });
			}
			return view;
		}

		private static void AddControls(XmlElement element, WebControl parent, View view, List<WebControl> declared)
		{
			foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
			{
				WebControl control = null;
				if (child.NamespaceURI.Length > 0)
				{
					control = (WebControl)Activator.CreateInstance(ServerApplication.FindType(child.NamespaceURI + "." + child.LocalName));
					foreach (XmlAttribute attribute in child.Attributes)
					{
						PropertyInfo property = control.GetType().GetProperty(attribute.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
						if (property != null && property.CanWrite)
						{
							property.SetValue(control, Convert.ChangeType(attribute.Value, property.PropertyType));
						}
					}
					declared.Add(control);
					if (parent == null)
					{
						view.Controls.Add(control);
					}
					else
					{
						parent.AddChild(control);
					}
				}
				AddControls(child, control ?? parent, view, declared);
			}
		}
	}
}
