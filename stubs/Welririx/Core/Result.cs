// Stand-in for the Welririx framework: the outcome of an operation and how outcomes combine.
using System;

namespace Welririx.Core
{
	/// <summary>
	/// How an operation ended.
	/// </summary>
	public enum ResultSeverity
	{
		Success,
		Information,
		Error
	}

	/// <summary>
	/// The outcome of an operation: only a Success result is a success.
	/// </summary>
	public class Result
	{
		public Result(long code, ResultSeverity severity, string description)
			: this(null, code, severity, description, null)
		{
		}

		public Result(long code, ResultSeverity severity, Exception exception)
			: this(null, code, severity, exception.Message, exception)
		{
		}

		public Result(object source, long code, ResultSeverity severity, string description)
			: this(source, code, severity, description, null)
		{
		}

		public Result(object source, long code, ResultSeverity severity, string description, Exception exception)
		{
			Source = source;
			Code = code;
			Severity = severity;
			Description = description;
			Exception = exception;
		}

		public static Result Success
		{
			get { return new Result(0, ResultSeverity.Success, string.Empty); }
		}

		/// <summary>
		/// A load that found nothing: still a success.
		/// </summary>
		public static Result NoDataFound
		{
			get { return new Result(0, ResultSeverity.Success, "No data found.") { IsNoDataFound = true }; }
		}

		public object Source { get; private set; }
		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }
		public Exception Exception { get; private set; }
		public bool IsNoDataFound { get; private set; }

		public bool IsSuccess
		{
			get { return Severity == ResultSeverity.Success; }
		}

		/// <summary>
		/// Keeps the first result that is not a success, else gives the second.
		/// </summary>
		public static Result operator +(Result first, Result second)
		{
			return first.IsSuccess ? second : first;
		}

		public override string ToString()
		{
			return Severity + " " + Code + ": " + Description;
		}
	}
}
