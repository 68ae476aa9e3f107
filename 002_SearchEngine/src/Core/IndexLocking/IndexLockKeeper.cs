using System;
using System.Threading;

namespace IndexLocking {
using Zallavio.SearchEngine.DataAccess;

internal class IndexLockKeeper{

		private bool _abortLoadTesting;
		private bool _loadTesterRunning;
		private XmlDataAccess _xda;
		private Thread _ltThread;
		private int _lockTimeoutSeconds = 120;
		private int _refreshIntervalSeconds = 60;

		public IndexLockKeeper(XmlDataAccess accessor)
		{
			_xda = accessor;
			_abortLoadTesting = false;
			_loadTesterRunning = false;
			this._ltThread = null;
		}
		/// <summary> Indicates whether the index lock was marked recently enough to be considered held.
		/// </summary>
		public bool IsLockHeld()
		{
			return (DateTime.Now - _xda.LockMarkDateTime()).TotalSeconds < this._lockTimeoutSeconds;
		}

		public void AcquireLock()
		{
			if (this.IsLockHeld())
			{
				//lock mark is still up to date. Assume locked.
				return;
			}

			lock (this._xda)
			{
				_xda.MarkIndexLocked(true);
			}

			_loadTesterRunning = true;
			_ltThread = new Thread(new ThreadStart(RunLoadTester));
			_ltThread.Start();
		}

		private void RunLoadTester() 
		{
			try
			{
				try
				{
					while (_loadTesterRunning)
					{
						int i = 0;
						int count = _refreshIntervalSeconds * 1000;
						while (i++ < count && !_abortLoadTesting)
						{
							Thread.Sleep(1);
							if (_loadTesterRunning)
							{
								if (i == count)
								{
									//cycle of load testing
									lock (_xda)
									{
										//mark that we are still alive
										_xda.MarkIndexLocked(true);									
									}
								}
							}
						}
					}
					_abortLoadTesting = false;
				}
				catch (ThreadAbortException)
				{
					Thread.ResetAbort();
				}
			}
			finally
			{
			}
		}
		/// <summary> Call when the load testing thread should be destroyed, or the index should not longer
		/// be marked locked.
		/// </summary>
		public void ReleaseLock()
		{
			_loadTesterRunning = false;
			
			
			
			if (_ltThread != null && _ltThread.IsAlive)
			{

				try
				{
					_abortLoadTesting = true;
					
					_ltThread.Join();
				}
				catch (System.Threading.ThreadStateException ) 
				{ 
				}

			}

			_abortLoadTesting = false;

			lock (_xda)
			{
				_xda.MarkIndexLocked(false);
			}
		}
	}
}
