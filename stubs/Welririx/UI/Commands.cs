// Stand-in for the Welririx framework (Welririx.UI.Web.Controls): the commands a page sends to the browser,
// each printed as one line, its name and arguments.
using System.Linq;

namespace Welririx.UI.Web.Controls
{
	public abstract class Command
	{
		private readonly object[] _arguments;

		protected Command(params object[] arguments)
		{
			_arguments = arguments;
		}

		public override string ToString()
		{
			return GetType().Name + " " + string.Join(" ", _arguments.Select(Quoted));
		}

		/// <summary>
		/// A text with spaces in quotes, so that a line reads as its words.
		/// </summary>
		internal static object Quoted(object argument)
		{
			return argument is string && ((string)argument).Contains(" ") ? "\"" + argument + "\"" : argument;
		}
	}

	/// <summary>
	/// A command about a node of a tree.
	/// </summary>
	public abstract class TreeCommand : Command
	{
		protected TreeCommand(string treeId, string nodeId, params object[] more)
			: base(new object[] { treeId, nodeId }.Concat(more).ToArray())
		{
			TreeId = treeId;
			NodeId = nodeId;
		}

		public string TreeId { get; private set; }
		public string NodeId { get; private set; }
	}

	public class CmdAddTreeNode : TreeCommand
	{
		public CmdAddTreeNode(string treeId, string parentNodeId, TreeNodeWeb node)
			: base(treeId, parentNodeId, node)
		{
			Node = node;
		}

		public TreeNodeWeb Node { get; private set; }
	}

	public class CmdResetNode : TreeCommand
	{
		public CmdResetNode(string treeId, string nodeId)
			: base(treeId, nodeId)
		{
		}
	}

	public class CmdNoMoreTreeNodes : TreeCommand
	{
		public CmdNoMoreTreeNodes(string treeId, string nodeId)
			: base(treeId, nodeId)
		{
		}
	}

	public class CmdTreeExpandNode : TreeCommand
	{
		public CmdTreeExpandNode(string treeId, string nodeId)
			: base(treeId, nodeId)
		{
		}
	}

	public class CmdTreeSelectNode : TreeCommand
	{
		public CmdTreeSelectNode(string treeId, string nodeId)
			: base(treeId, nodeId)
		{
		}
	}

	public class CmdSetValidationMsg : Command
	{
		public CmdSetValidationMsg(string controlName, string message)
			: base(controlName, message)
		{
		}
	}

	public class CmdSetInternalButtonDisabled : Command
	{
		public CmdSetInternalButtonDisabled(string buttonName, bool disabled)
			: base(buttonName, disabled)
		{
		}
	}

	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType
		{
			Information,
			Error
		}

		public CmdShowMessageBox(string message, MessageBoxType type)
			: base(type, message)
		{
		}
	}
}
