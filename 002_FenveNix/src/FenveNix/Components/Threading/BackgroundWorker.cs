/*
 * Runs the BackgroundTask handler on a thread-pool thread through the delegate's BeginInvoke, then
 * raises CompletedTask with the task's Result, its Cancel flag and any exception it threw.
 * Progress and completion handlers are called one by one, through Invoke when their target is an
 * ISynchronizeInvoke, such as a Windows Forms control, that needs it, so they run on that object's
 * thread. Cancellation is cooperative: CancelAsync only sets a locked flag that the task must poll
 * through CancellationPending.
 */
using System;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;

namespace FenveNix.Components.Threading
{
	public class BackgroundWorker : System.ComponentModel.Component
	{
		#region Fields
		// State
		private bool _cancelPending = false;
		private bool _reportProgressEnabled = false;
		private bool _supportsCancellation = false;

		// Events
		private BackgroundTaskEventHandler _addCallback;
		private CompletedTaskEventHandler onCompletedCallback;
		private ProgressChangedEventHandler progressChangedCallback;
		#endregion

		#region Events
		public event BackgroundTaskEventHandler BackgroundTask
		{
			add { _addCallback += value; }
			remove { _addCallback -= value; }
		}

		public event CompletedTaskEventHandler CompletedTask
		{
			add	{ onCompletedCallback += value;	}
			remove	{ onCompletedCallback -= value;	}
		}

		public event ProgressChangedEventHandler ProgressChanged
		{
			add	{ progressChangedCallback += value;	}
			remove	{ progressChangedCallback -= value;	}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Walks the invocation list so each subscriber is marshalled on its own; a null delegate,
		/// meaning no subscribers, does nothing.
		/// </summary>
		public void ProcessDelegate(Delegate del, params object[] args)
		{
            Delegate copyOfDel = del;
            if(copyOfDel == null)return;
			Delegate[] delList = copyOfDel.GetInvocationList();

			foreach(Delegate currentDel in delList)
				InvokeDelegate(currentDel, args);
		}

		private void InvokeDelegate(Delegate del, object[] args)
		{
			ISynchronizeInvoke syncInvoke = del.Target as ISynchronizeInvoke;
			if (syncInvoke != null)
			{
				// Invoke blocks the calling thread until the target's thread has run the handler.
				if (syncInvoke.InvokeRequired)
					syncInvoke.Invoke(del, args);
				else
					del.DynamicInvoke(args);

				return;
			}
			// DynamicInvoke wraps any exception from the handler in a TargetInvocationException.
			del.DynamicInvoke(args);
		}

		private void ReportCompletion(IAsyncResult asyncResult)
		{
			// Runs on the pool thread when the task ends; the cast holds because a delegate's
			// BeginInvoke returns an AsyncResult, and AsyncState is the DoWorkEventArgs passed in
			// ExecuteAsync.
			AsyncResult      aResult = (AsyncResult)asyncResult;
			BackgroundTaskEventHandler del = (BackgroundTaskEventHandler)aResult.AsyncDelegate;
			DoWorkEventArgs  workArg = (DoWorkEventArgs)asyncResult.AsyncState;
			object	         result = null;
			Exception        exThrown = null;

			// An exception of the task is handed to the completed handlers
			try
			{
				// EndInvoke rethrows the task's exception, which is kept as Error; Result is still
				// read, so it holds whatever the task set before failing.
				del.EndInvoke(asyncResult);
			}
			catch (Exception ex)
			{
				exThrown = ex;
			}

			result = workArg.Result;
			// Cancelled comes from the Cancel flag the task set on its args, not from CancelAsync.
			CompletedTaskEventArgs onCompletedArgs = new CompletedTaskEventArgs(result, exThrown, workArg.Cancel);
			OnRunWorkerCompleted(onCompletedArgs);
		}

		protected virtual void OnRunWorkerCompleted(CompletedTaskEventArgs completedArgs)
		{
			ProcessDelegate(onCompletedCallback, this, completedArgs);
		}
		#endregion

		#region Methods

		/// <summary>
		/// Executes a single-call background task and then signals 
		/// back on the completed with status of call
		/// </summary>
		/// <param name="eventHandler">Completed task</param>
		public static void Execute(CompletedTaskEventHandler eventHandler)
		{
			// Starts no thread: the handler is called at once through ProcessDelegate with a null
			// result, no error and not cancelled.
			BackgroundWorker worker = new BackgroundWorker();
			worker.onCompletedCallback += eventHandler;
			CompletedTaskEventArgs doneArgs = new CompletedTaskEventArgs(null,null,false);
			worker.ProcessDelegate(eventHandler, worker, doneArgs);
		}

		public void ExecuteAsync()
		{
			ExecuteAsync(null);
		}

		public void ExecuteAsync(object argument)
		{
			// Clears any earlier cancel request; with no BackgroundTask handler nothing runs and
			// no completion event follows.
			_cancelPending = false;

			if ( _addCallback != null )
			{
				DoWorkEventArgs workArgs = new DoWorkEventArgs( argument);
				AsyncCallback completedCallback = new AsyncCallback(ReportCompletion);
				_addCallback.BeginInvoke(this,workArgs, completedCallback, 
					                         workArgs);
			}
		}

		public void ReportProgress(int percent)
		{
			// Progress reports are dropped unless ReportProgressEnabled is true.
			if ( ReportProgressEnabled )
			{
				ProgressChangedEventArgs progressArgs = 
					                   new ProgressChangedEventArgs(percent);
				OnProgressChanged(progressArgs);
			}
		}

		protected virtual void OnProgressChanged(ProgressChangedEventArgs progressArgs)
		{
			ProcessDelegate(progressChangedCallback, this, progressArgs);
		}

		public void CancelAsync()
		{
			lock(this)
			{
				_cancelPending = true;
			}
		}

		public bool CancellationPending
		{
			get
			{
				lock(this)
				{
					return _cancelPending;
				}
			}
		}

		public bool WorkerSupportsCancellation
		{
			get
			{
				lock(this)
				{
					return _supportsCancellation;
				}
			}
			set
			{
				lock(this)
				{
					_supportsCancellation = value;
				}
			}
		}

		public bool ReportProgressEnabled
		{
			get
			{
				lock(this)
				{
					return _reportProgressEnabled;
				}
			}
			set
			{
				lock(this)
				{
					_reportProgressEnabled = value;
				}
			}
		}
		#endregion
	}

	public delegate void BackgroundTaskEventHandler(object sender, DoWorkEventArgs e);

	public delegate void CompletedTaskEventHandler(object sender, CompletedTaskEventArgs e);

	public delegate void ProgressChangedEventHandler(object sender, ProgressChangedEventArgs e);

	public class CancleEventArgs : EventArgs
	{
		protected bool	m_Cancel;
		public bool Cancel
		{
			get	{ return m_Cancel; }
			set	{ m_Cancel = value; }
		}
	}

	public class DoWorkEventArgs : CancleEventArgs
	{
		/// <summary>
		/// The object given to ExecuteAsync, or null from the parameterless overload.
		/// </summary>
		public readonly object Argument;
		private object         m_Result;

		/// <summary>
		/// Set by the task; ReportCompletion copies it into CompletedTaskEventArgs.Result.
		/// </summary>
		public object Result
		{
			get	{ return m_Result; }
			set	{ m_Result = value; }
		}

		public DoWorkEventArgs(object argument)
		{
			Argument = argument;
		}
	}

	public class ProgressChangedEventArgs : EventArgs
	{
		public readonly int ProgressPercentage;

		public ProgressChangedEventArgs(int percentage)
		{
			ProgressPercentage = percentage;
		}
	}

	public class AsyncCompletedEventArgs : EventArgs
	{
		public readonly Exception Error;
		public readonly bool      Cancelled;

		public AsyncCompletedEventArgs(Exception error, bool cancel)
		{
			Error = error;
			Cancelled = cancel;
		}
	}

	public class CompletedTaskEventArgs : AsyncCompletedEventArgs
	{
		public readonly object Result;

		public CompletedTaskEventArgs(object result, Exception error, bool cancel)
			: base(error, cancel)
		{
			Result = result;
		}
	}
}
