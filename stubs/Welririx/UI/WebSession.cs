// Stand-in for the Welririx framework (Welririx.UI.Web): the runtime of one user's session with its browser.
// It opens the applets' windows, fires the server rules the browser sends and carries out the commands the
// pages send back, as the browser does; the host stand-in and the tests drive it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public class WebSession
	{
		private readonly List<View> _windows = new List<View>();
		private readonly List<object> _response = new List<object>();

		/// <summary>
		/// What the browser got since the last call, one line each.
		/// </summary>
		public List<string> Output { get; } = new List<string>();

		/// <summary>
		/// Whether the last window has closed.
		/// </summary>
		public bool Ended { get; private set; }

		internal View Top
		{
			get { return _windows.Last(); }
		}

		/// <summary>
		/// Starts the applet of the class name, with InitView() or InitView(key).
		/// </summary>
		public Result Start(string className, string key)
		{
			return Respond(VisualApplet.Start(className, this, null, key));
		}

		/// <summary>
		/// What the user types or picks in a control of the open window.
		/// </summary>
		public Result Set(string controlName, string text)
		{
			WebControl control = Top.All().FirstOrDefault(c => c.ID == controlName || c.ClientID == controlName);
			if (control == null || !control.Enabled)
			{
				return Respond(new Result(this, 1, ResultSeverity.Error, "No enabled control " + controlName));
			}
			return Respond(control.Enter(text));
		}

		/// <summary>
		/// What a button, a menu item or a tree action of the open window sends: the bound values, then the rule.
		/// </summary>
		public Result Do(string rule, string parameter)
		{
			View top = Top;
			top.Applet.SetValues(top);
			return Respond(Fire(top.Applet, rule, parameter));
		}

		/// <summary>
		/// The open window's own close box: closes it and fires nothing.
		/// </summary>
		public Result Close()
		{
			CloseTop();
			return Respond(Result.Success);
		}

		/// <summary>
		/// The open window's controls with their values.
		/// </summary>
		public IEnumerable<string> Show()
		{
			return new[] { Top.File + " \"" + Top.Page.HeaderTitle + "\"" }.Concat(Top.All().SelectMany(c => c.Show()));
		}

		internal void Send(object message)
		{
			_response.Add(message);
		}

		internal void Open(View view, string line)
		{
			_windows.Add(view);
			Send(line);
		}

		internal void CloseTop()
		{
			Send("CloseModalView " + Top.File);
			_windows.RemoveAt(_windows.Count - 1);
			Ended = _windows.Count == 0;
		}

		internal void CloseAll(VisualApplet applet)
		{
			Send("CloseView " + applet.GetType().Name);
			_windows.RemoveAll(view => view.Applet == applet);
			Ended = _windows.Count == 0;
		}

		/// <summary>
		/// A child applet returned its values to its caller, or to the host that started it.
		/// </summary>
		internal void Return(object[] values)
		{
			Send("Returned " + (values.Length == 0 ? "nothing" : string.Join(", ", values.Select(v => "\"" + v + "\""))));
		}

		/// <summary>
		/// Calls the applet's public rule of that name, a params object[] rule with the parameter;
		/// an exception escaping the rule is shown as an error box.
		/// </summary>
		internal static Result Fire(VisualApplet applet, string rule, object parameter)
		{
			MethodInfo method = applet.GetType().GetMethods().FirstOrDefault(m => m.Name == rule && m.ReturnType == typeof(Result)
				&& (m.GetParameters().Length == 0 || (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(object[]))));
			if (method == null)
			{
				return new Result(applet, 1, ResultSeverity.Error, "No rule " + rule);
			}
			object[] arguments = method.GetParameters().Length == 0 ? new object[0]
				: new object[] { parameter == null ? new object[0] : new[] { parameter } };
			try
			{
				return (Result)method.Invoke(applet, arguments);
			}
			catch (TargetInvocationException e)
			{
				return applet.OpenErrorBox(e.InnerException);
			}
		}

		/// <summary>
		/// Prints what the pages sent, carrying out the tree commands as the browser does: a node to expand whose
		/// children it doesn't hold fires the tree's expand rule. Then prints a result that is not a success.
		/// </summary>
		private Result Respond(Result rslt)
		{
			for (int i = 0; i < _response.Count; i++)
			{
				Output.Add(_response[i].ToString());
				TreeCommand command = _response[i] as TreeCommand;
				View window = command == null ? null : _windows.LastOrDefault(w => w.All().Any(c => c.ID == command.TreeId));
				if (window != null)
				{
					Tree tree = (Tree)window.All().First(c => c.ID == command.TreeId);
					if (tree.Apply(command))
					{
						Result expanded = Fire(window.Applet, tree.ExpandRule, null);
						if (!expanded.IsSuccess)
						{
							Output.Add(expanded.ToString());
						}
					}
				}
			}
			_response.Clear();
			if (!rslt.IsSuccess)
			{
				Output.Add(rslt.ToString());
			}
			return rslt;
		}
	}
}
