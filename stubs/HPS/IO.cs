// Stand-in for HPS.IOResult, HPS.IOException, HPS.IONotifier and HPS.ReturnValue: the outcome of the renderer's file import and export.
using System;

namespace HPS
{
	public enum IOResult
	{
		Success,
		Failure,
		FileNotFound,
		UnableToOpenFile,
		InvalidOptions,
		InvalidSegment,
		InProgress,
		Canceled,
		UnableToLoadLibraries,
		VersionIncompatibility,
		InitializationFailed,
		UnsupportedFormat,
		UnknownFileError
	}

	public class IOException : System.Exception
	{
		public IOResult result;

		internal IOException(string message, IOResult in_result) : base(message) { result = in_result; }
	}

	/// <summary>An import or export that has already run; Wait returns at once.</summary>
	public class IONotifier : Object
	{
		internal IOResult Result;

		internal IONotifier(IOResult result) : base((object)result) { Result = result; }

		public virtual IONotifier Wait() { return this; }

		public IOResult Status() { return Result; }

		/// <summary>Throws the IOException a failed import or export ends with.</summary>
		internal void ThrowIfFailed(string what)
		{
			if (Result != IOResult.Success)
				throw new IOException(what + ": " + Result, Result);
		}
	}

	/// <summary>A status as the code keeps it.</summary>
	public struct ReturnValue
	{
		internal IOResult Result;

		public static implicit operator ReturnValue(IOResult in_result) { return new ReturnValue { Result = in_result }; }
	}
}
