// Stand-in for the product's web application and the browser: starts an applet as the application would and
// reads the user's actions from standard input, one a line:
//   set <control> <value>   what the user types or picks (a tree's node id; a grid's "select <key>…" or "delete <key>")
//   do <rule> [parameter]   what a button, a context-menu item or a tree action sends
//   close                   the popup's own close box
//   show                    the open page's controls with their values
using System;
using System.IO;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: Host.exe <applet class> [key]");
				return 2;
			}
			string file = Environment.GetEnvironmentVariable("WELRIRIX_DATA") ?? "billing-data.xml";
			ServerApplication.CurrentUser = new User(DataProvider.Open(Path.GetFullPath(file)));
			WebSession session = new WebSession();
			session.Start(args[0], args.Length > 1 ? args[1] : null);
			Print(session);
			string line;
			while (!session.Ended && (line = Console.ReadLine()) != null)
			{
				if (Console.IsInputRedirected)
				{
					Console.WriteLine("> " + line);
				}
				string[] words = line.Trim().Split(new[] { ' ' }, 3);
				string rest = words.Length > 2 ? words[2] : null;
				switch (words[0])
				{
					case "set": session.Set(words[1], rest ?? string.Empty); break;
					case "do": session.Do(words[1], rest); break;
					case "close": session.Close(); break;
					case "show": session.Output.AddRange(session.Show()); break;
					case "": break;
					default: Console.WriteLine("set <control> <value> | do <rule> [parameter] | close | show"); break;
				}
				Print(session);
			}
			return 0;
		}

		private static void Print(WebSession session)
		{
			session.Output.ForEach(Console.WriteLine);
			session.Output.Clear();
		}
	}
}
