// Stand-in for the Welririx framework (Welririx.UI.Web): the applet bases, the server-side controllers of a view.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	/// <summary>
	/// The rule a child applet calls back with its return values.
	/// </summary>
	public delegate Result EventDelegate(params object[] values);
}

namespace Welririx.UI.Web
{
	/// <summary>
	/// An applet: its state values, its component list and its views (a page and the popups on top of it).
	/// </summary>
	public abstract class VisualApplet
	{
		private readonly Dictionary<string, object> _state = new Dictionary<string, object>();
		private readonly Context _context = new Context();

		internal WebSession WebSession { get; set; }

		protected CompList CompList { get; private set; } = new CompList();

		protected User CurrentUser
		{
			get { return ServerApplication.CurrentUser; }
		}

		protected object VContext
		{
			get { return _context; }
		}

		/// <summary>
		/// The url of the applet's page.
		/// </summary>
		protected abstract string PageUrl { get; }

		/// <summary>
		/// The applet's family folder: Welririx.Billing gives Billing.
		/// </summary>
		protected string PagePath
		{
			get { return GetType().Namespace.Split('.')[1]; }
		}

		/// <summary>
		/// The top page.
		/// </summary>
		protected Page Page
		{
			get { return WebSession.Top.Page; }
		}

		#region start and views
		/// <summary>
		/// Creates the applet of the class name and starts it: SetDefaultValues, then InitView.
		/// </summary>
		internal static Result Start(string className, WebSession session, EventDelegate callback, object key)
		{
			VisualApplet applet = (VisualApplet)Activator.CreateInstance(ServerApplication.FindType(className));
			applet.WebSession = session;
			ChildVisualApplet child = applet as ChildVisualApplet;
			if (child != null)
			{
				child.Callback = callback;
			}
			Result rslt = applet.SetDefaultValues();
			if (rslt.IsSuccess)
			{
				rslt += key == null ? applet.InitView() : applet.InitView(key);
			}
			return rslt;
		}

		protected virtual Result SetDefaultValues()
		{
			CompList = new CompList();
			return Result.Success;
		}

		protected virtual void CleanUpStateSettings()
		{
		}

		public virtual Result InitView()
		{
			return SetViewPage(PageUrl);
		}

		public virtual Result InitView(object key)
		{
			return InitView();
		}

		protected virtual Result InitialLoad()
		{
			return Result.Success;
		}

		protected virtual Result InitialLoad(string controlName)
		{
			return Result.Success;
		}

		protected Result SetViewPage(string url)
		{
			return OpenView(url, "SetViewPage", string.Empty);
		}

		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			return OpenView(url, "OpenModalWindow", " \"" + title + "\" " + width + "x" + height);
		}

		protected Result SetViewTabTitle(string title)
		{
			WebSession.Send("ViewTabTitle \"" + title + "\"");
			return Result.Success;
		}

		/// <summary>
		/// Replaces the container's controls by those of the view, then runs InitialLoad(controlName).
		/// </summary>
		protected Result SwapView(string containerName, string url)
		{
			WebControl container = FindControl(containerName);
			if (container == null)
			{
				return new Result(this, 1, ResultSeverity.Error, "No container " + containerName);
			}
			View view = ViewBuilder.Build(url, this);
			container.Controls.Clear();
			container.Controls.AddRange(view.Controls);
			foreach (WebControl control in view.All())
			{
				control.ClientID = container.ClientID + "_" + control.ID;
			}
			ShowValues(view);
			WebSession.Send("SwapView " + containerName + " " + view.File);
			Result loaded = InitialLoad(containerName);
			if (loaded.Severity == ResultSeverity.Error)
			{
				WebSession.Send(loaded);
			}
			return Result.Success;
		}

		/// <summary>
		/// Closes the top popup and fires the rule.
		/// </summary>
		protected Result CloseModalView(string rule)
		{
			WebSession.CloseTop();
			return WebSession.Fire(this, rule, null);
		}

		protected Result CloseView()
		{
			WebSession.CloseAll(this);
			CleanUpStateSettings();
			return Result.Success;
		}

		/// <summary>
		/// Opens the view on top, shows its bound values, then runs InitialLoad().
		/// </summary>
		private Result OpenView(string url, string verb, string details)
		{
			View view = ViewBuilder.Build(url, this);
			WebSession.Open(view, verb + " " + view.File + details);
			ShowValues(view);
			return InitialLoad();
		}
		#endregion

		#region state values
		protected void SaveStateValue(string name, object value)
		{
			_state[name] = value;
		}

		protected object GetStateValue(string name)
		{
			object value;
			return _state.TryGetValue(name, out value) ? value : null;
		}

		protected void ClearStateValue(string name)
		{
			_state.Remove(name);
		}
		#endregion

		#region components
		protected T NewComponent<T>()
		{
			return ServerApplication.NewComponent<T>();
		}

		protected T NewComponent<T>(User user)
		{
			return ServerApplication.NewComponent<T>(user);
		}

		protected object NewComponent(string moniker, User user)
		{
			return ServerApplication.NewComponent(moniker, user);
		}

		/// <summary>
		/// Shows each bound control's component property.
		/// </summary>
		private void ShowValues(View view)
		{
			foreach (WebControl control in view.All().Where(c => BoundProperty(c) != null))
			{
				control.Value = Converter.CastToString(BoundProperty(control).GetValue(BoundComponent(control)));
			}
		}

		/// <summary>
		/// Writes every enabled bound control's value into its component (the framework's SetValues).
		/// </summary>
		internal void SetValues(View view)
		{
			foreach (WebControl control in view.All().Where(c => c.Enabled && BoundProperty(c) != null))
			{
				PropertyInfo property = BoundProperty(control);
				property.SetValue(BoundComponent(control), Converter.ToType(control.Value, property.PropertyType));
			}
		}

		private IComponent BoundComponent(WebControl control)
		{
			return control.Bind == null || !control.Bind.Contains(".") ? null : CompList.GetByID(control.Bind.Split('.')[0]);
		}

		private PropertyInfo BoundProperty(WebControl control)
		{
			IComponent component = BoundComponent(control);
			return component == null ? null : component.GetType().GetProperty(control.Bind.Split('.')[1]);
		}
		#endregion

		#region controls
		/// <summary>
		/// The control of that id on the top page.
		/// </summary>
		protected WebControl FindControl(string name)
		{
			return WebSession.Top.All().FirstOrDefault(c => c.ID == name);
		}

		protected object GetControlValue(string name)
		{
			WebControl control = FindControl(name);
			return control == null ? null : control.Value;
		}

		/// <summary>
		/// The value of the first control whose browser name contains the name.
		/// </summary>
		protected object GetControlValueContaining(string name)
		{
			WebControl control = WebSession.Top.All().FirstOrDefault(c => c.ClientID != null && c.ClientID.Contains(name));
			return control == null ? null : control.Value;
		}

		protected Result SetControlValue(string name, object value)
		{
			return ChangeControl(name, control => control.Value = value);
		}

		protected Result EnableControl(string name, bool enabled)
		{
			return ChangeControl(name, control => control.Enabled = enabled);
		}

		private Result ChangeControl(string name, Action<WebControl> change)
		{
			WebControl control = FindControl(name);
			if (control == null)
			{
				return new Result(this, 1, ResultSeverity.Error, "No control " + name);
			}
			change(control);
			return Result.Success;
		}

		protected string GetDecoratedName(string name)
		{
			WebControl control = FindControl(name);
			return control == null ? string.Empty : control.ClientID;
		}

		/// <summary>
		/// A required control with no value gets a validation message.
		/// </summary>
		protected bool ValidatePageControls()
		{
			bool valid = true;
			foreach (WebControl control in WebSession.Top.All().Where(c => c.Required && Converter.CastToString(c.Value).Trim().Length == 0))
			{
				Page.AddCommand(new CmdSetValidationMsg(control.ClientID, "A value is required."));
				valid = false;
			}
			return valid;
		}
		#endregion

		#region messages and strings
		protected Result OpenMessageBox(string message)
		{
			return OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.Information);
		}

		protected Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type)
		{
			return Page.AddCommand(new CmdShowMessageBox(message, type));
		}

		protected internal Result OpenErrorBox(Exception exception)
		{
			return OpenMessageBox(exception.Message, CmdShowMessageBox.MessageBoxType.Error);
		}

		/// <summary>
		/// The applet's string of that key, from its string table.
		/// </summary>
		protected string LoadLocalString(string key)
		{
			return new ResourceManager(GetType().FullName, GetType().Assembly).GetString(key) ?? key;
		}
		#endregion

		protected Result CallChildApplet(string className, EventDelegate callback, object[] args)
		{
			return Start(className, WebSession, callback, args.FirstOrDefault());
		}
	}

	/// <summary>
	/// An applet other applets call: it returns its values to its caller's rule.
	/// </summary>
	public abstract class ChildVisualApplet : VisualApplet
	{
		internal EventDelegate Callback { get; set; }

		/// <summary>
		/// Closes the popup and, when asked, calls the caller back with the values.
		/// </summary>
		protected Result CloseModalView(bool callBack, params object[] values)
		{
			WebSession.CloseTop();
			CleanUpStateSettings();
			if (!callBack)
			{
				return Result.Success;
			}
			WebSession.Return(values);
			return Callback != null ? Callback(values) : Result.Success;
		}
	}
}
