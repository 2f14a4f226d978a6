// Stand-in for the Welririx framework: the application that creates components by their interface or moniker.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Welririx.Core.Business;

namespace Welririx.Core
{
	/// <summary>
	/// Creates business components: interface Ns.IName gives a new Ns.Name.
	/// </summary>
	public static class ServerApplication
	{
		/// <summary>
		/// The user signed in to this application.
		/// </summary>
		public static User CurrentUser { get; set; }

		public static T NewComponent<T>()
		{
			return NewComponent<T>(CurrentUser);
		}

		public static T NewComponent<T>(User user)
		{
			Type type = typeof(T);
			return (T)NewComponent(type.Namespace + "." + type.Name.Substring(1), user);
		}

		/// <summary>
		/// Creates the component of the given class name (its moniker) for the user.
		/// </summary>
		public static object NewComponent(string moniker, User user)
		{
			object component = Activator.CreateInstance(FindType(moniker));
			UserComponent userComponent = component as UserComponent;
			if (userComponent != null)
			{
				userComponent.User = user;
			}
			return component;
		}

		/// <summary>
		/// Finds a class by its full name in the application's assemblies, loading them from its folder as needed.
		/// </summary>
		public static Type FindType(string fullName)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
			if (type == null)
			{
				type = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll")
					.Select(file => Assembly.LoadFrom(file).GetType(fullName)).FirstOrDefault(t => t != null);
			}
			if (type == null)
			{
				throw new TypeLoadException("No class " + fullName);
			}
			return type;
		}
	}
}
