// Stand-in for the Welririx framework (Welririx.UI.Web.Controls): the page base and the controls a view declares,
// each keeping what the browser shows of it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// The base of the framework's pages: commands added to it go to the browser.
	/// </summary>
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }

		public string ImagePath { get; set; } = "Images/";

		internal WebSession WebSession { get; set; }

		public Result AddCommand(Command command)
		{
			WebSession.Send(command);
			return Result.Success;
		}
	}

	/// <summary>
	/// A control of a view. Bind="Alias.Property" binds it to a component of the applet's component list.
	/// </summary>
	public class WebControl
	{
		private string _clientId;

		public string ID { get; set; }
		public string Text { get; set; }
		public string Bind { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Required { get; set; }
		public virtual object Value { get; set; }
		public List<WebControl> Controls { get; } = new List<WebControl>();

		/// <summary>
		/// The name the browser knows the control by: inside a swapped view, prefixed with its container's.
		/// </summary>
		public string ClientID
		{
			get { return _clientId ?? ID; }
			internal set { _clientId = value; }
		}

		protected internal virtual void AddChild(WebControl child)
		{
			Controls.Add(child);
		}

		/// <summary>
		/// What the user types or picks in the control.
		/// </summary>
		protected internal virtual Result Enter(string text)
		{
			Value = text;
			return Result.Success;
		}

		/// <summary>
		/// The lines that show the control.
		/// </summary>
		protected internal virtual IEnumerable<string> Show()
		{
			return Enumerable.Empty<string>();
		}

		internal string State
		{
			get { return (Enabled ? string.Empty : " (disabled)") + (Required ? " (required)" : string.Empty); }
		}
	}

	public class GroupBox : WebControl
	{
	}

	public class GroupArea : WebControl
	{
	}

	public class Splitter : WebControl
	{
	}

	public class UserControlContainer : WebControl
	{
	}

	public class NavigationBar : WebControl
	{
	}

	public class EditBox : WebControl
	{
		public EditBox()
		{
			Value = string.Empty;
		}

		protected internal override IEnumerable<string> Show()
		{
			yield return ClientID + " = \"" + Value + "\"" + State;
		}
	}

	/// <summary>
	/// A button: the browser sends its server rule.
	/// </summary>
	public class Button : WebControl
	{
		public string ServerRule { get; set; }

		protected internal override IEnumerable<string> Show()
		{
			yield return "[" + ClientID + "] \"" + Text + "\" sends " + ServerRule + State;
		}
	}

	public class DropDownItem : WebControl
	{
	}

	/// <summary>
	/// A drop-down: its value is the chosen item's value.
	/// </summary>
	public class DropDownBox : WebControl
	{
		protected internal override IEnumerable<string> Show()
		{
			yield return ClientID + " = \"" + Value + "\" of " + string.Join(", ", Controls.Select(item => item.Value)) + State;
		}
	}

	public class MenuCommand : WebControl
	{
		public MenuCommand()
		{
		}

		public MenuCommand(string text, string serverRule)
		{
			Text = text;
			ServerRule = serverRule;
		}

		public string ServerRule { get; set; }
		public string ServerRuleParameter { get; set; }
		public int ViewAccessId { get; set; }
	}

	/// <summary>
	/// A node of a tree, with its context menu and, as the browser holds them, its children.
	/// </summary>
	public class TreeNodeWeb : WebControl
	{
		public TreeNodeWeb()
		{
		}

		public TreeNodeWeb(string nodeId, string text)
		{
			ID = nodeId;
			Text = text;
		}

		public string NodeId
		{
			get { return ID; }
		}

		public string IconUrl { get; set; }
		public bool MightHaveChildren { get; set; }
		public bool IsSortedByText { get; set; }
		public List<MenuCommand> ContextMenu { get; } = new List<MenuCommand>();
		public List<TreeNodeWeb> Children { get; } = new List<TreeNodeWeb>();

		/// <summary>
		/// Whether the browser holds the node's children.
		/// </summary>
		internal bool Loaded { get; set; }

		protected internal override void AddChild(WebControl child)
		{
			if (child is MenuCommand)
			{
				ContextMenu.Add((MenuCommand)child);
			}
			else
			{
				Children.Add((TreeNodeWeb)child);
			}
		}

		internal TreeNodeWeb Find(string nodeId)
		{
			return nodeId == ID ? this : Children.Select(child => child.Find(nodeId)).FirstOrDefault(found => found != null);
		}

		internal IEnumerable<string> Show(string indent)
		{
			return new[] { indent + this }.Concat(Children.SelectMany(child => child.Show(indent + "  ")));
		}

		public override string ToString()
		{
			return Command.Quoted(ID) + " \"" + Text + "\"" + (MightHaveChildren && Children.Count == 0 ? " +" : string.Empty)
				+ (ContextMenu.Count > 0 ? " [" + string.Join(", ", ContextMenu.Select(menu => menu.Text)) + "]" : string.Empty);
		}
	}

	/// <summary>
	/// The node the user acted on.
	/// </summary>
	public class TreeSelectionState
	{
		public string ActionNodeId { get; set; } = string.Empty;
	}

	/// <summary>
	/// A tree: ExpandRule is the rule the browser sends to load a node's children.
	/// </summary>
	public class Tree : WebControl
	{
		private readonly TreeSelectionState _selection = new TreeSelectionState();

		public TreeNodeWeb RootNode { get; } = new TreeNodeWeb();
		public string ExpandRule { get; set; }

		public override object Value
		{
			get { return _selection; }
		}

		protected internal override void AddChild(WebControl child)
		{
			RootNode.Children.Add((TreeNodeWeb)child);
		}

		protected internal override Result Enter(string text)
		{
			_selection.ActionNodeId = text;
			return Result.Success;
		}

		/// <summary>
		/// Carries out a tree command as the browser does; true when the node's children must be loaded by the expand rule.
		/// </summary>
		internal bool Apply(TreeCommand command)
		{
			TreeNodeWeb node = RootNode.Find(command.NodeId) ?? new TreeNodeWeb();
			CmdAddTreeNode add = command as CmdAddTreeNode;
			if (add != null)
			{
				node.Children.RemoveAll(child => child.ID == add.Node.ID);
				node.Children.Add(add.Node);
				node.Loaded = true;
			}
			else if (command is CmdResetNode)
			{
				node.Children.Clear();
				node.Loaded = false;
			}
			else if (command is CmdNoMoreTreeNodes)
			{
				node.MightHaveChildren = false;
			}
			else if (command is CmdTreeSelectNode)
			{
				_selection.ActionNodeId = command.NodeId;
			}
			else if (command is CmdTreeExpandNode && !node.Loaded)
			{
				_selection.ActionNodeId = command.NodeId;
				return node.Loaded = true;
			}
			return false;
		}

		protected internal override IEnumerable<string> Show()
		{
			return new[] { ClientID + " acted on \"" + _selection.ActionNodeId + "\"" }.Concat(RootNode.Children.SelectMany(node => node.Show("  ")));
		}
	}

	/// <summary>
	/// A grid column: it shows the table column named by its ID; Bind names the component property it holds.
	/// </summary>
	public class GridColumn : WebControl
	{
	}

	/// <summary>
	/// A grid showing a table; its value is the state of what the user selected or deleted.
	/// </summary>
	public class Grid : WebControl
	{
		private GridState _state;

		public bool CanEdit { get; set; } = true;
		public bool CanAdd { get; set; } = true;
		public bool CanDelete { get; set; } = true;
		public List<GridColumn> Columns { get; } = new List<GridColumn>();
		public DataTable Data { get; private set; }

		public override object Value
		{
			get { return _state ?? (_state = new GridState(this)); }
		}

		public Result AddData(DataTable data)
		{
			Data = data;
			_state = null;
			return Result.Success;
		}

		protected internal override void AddChild(WebControl child)
		{
			Columns.Add((GridColumn)child);
		}

		/// <summary>
		/// "select key…" or "delete key": a row's key is its table's primary key.
		/// </summary>
		protected internal override Result Enter(string text)
		{
			string[] words = text.Split(' ');
			GridState state = new GridState(this);
			foreach (string key in words.Skip(1))
			{
				DataRow row = Data == null ? null : Data.Rows.Find(Converter.ToType(key, Data.PrimaryKey[0].DataType));
				if (row == null)
				{
					return new Result(this, 1, ResultSeverity.Error, "No row " + key + " in " + ID);
				}
				if (words[0] == "delete" && CanDelete)
				{
					state.DeletedKeys.Add(row[Data.PrimaryKey[0]]);
				}
				else if (words[0] == "select")
				{
					state.SelectedRows.Add(new GridState.GridRow(Columns.Select(column => new GridState.GridCell(column, row[column.ID]))));
				}
				else
				{
					return new Result(this, 1, ResultSeverity.Error, ID + " can't " + words[0] + " rows");
				}
			}
			_state = state;
			return Result.Success;
		}

		protected internal override IEnumerable<string> Show()
		{
			yield return ClientID + (CanEdit || CanAdd || CanDelete ? string.Empty : " (read-only)") + ": " + string.Join(" | ", Columns.Select(column => column.ID));
			if (Data != null)
			{
				foreach (DataRow row in Data.Rows)
				{
					yield return "  " + row[Data.PrimaryKey[0]] + ": " + string.Join(" | ", Columns.Select(column => row[column.ID]));
				}
			}
		}
	}

	/// <summary>
	/// What the user did in a grid.
	/// </summary>
	public class GridState
	{
		private readonly Grid _grid;

		internal GridState(Grid grid)
		{
			_grid = grid;
		}

		public List<GridRow> SelectedRows { get; } = new List<GridRow>();
		public List<object> DeletedKeys { get; } = new List<object>();

		public Result AddData(DataTable data)
		{
			return _grid.AddData(data);
		}

		public override string ToString()
		{
			return _grid.ID + " selected " + string.Join(", ", SelectedRows.Select(row => row.Cells[0].Value));
		}

		public class GridRow
		{
			internal GridRow(IEnumerable<GridCell> cells)
			{
				Cells = cells.ToList();
			}

			public List<GridCell> Cells { get; private set; }
		}

		public class GridCell
		{
			internal GridCell(GridColumn column, object value)
			{
				Column = column;
				Value = value;
			}

			public GridColumn Column { get; private set; }
			public object Value { get; private set; }
		}
	}
}
