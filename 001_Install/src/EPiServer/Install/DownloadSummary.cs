using System;

namespace EPiServer.Install
{
	/// <summary>
	/// Use this class to store a small summary about downloads.
	/// </summary>
	[Serializable()]
	public class DownloadSummary : System.Object
	{
		private System.DateTime _start;
		private long _filesDownloaded = 0;
		private long _filesTotal = 0;
		private long _averageKBytePerSec = 0;

		/// <summary>
		/// Default constructor
		/// </summary>
		public DownloadSummary()
		{}

		/// <summary>
		/// The number of files already downloaded
		/// </summary>
		public long FilesDownloaded	
		{
			get{ return _filesDownloaded; }
			set{ 
				// The clock starts on the first assignment, the one made while the count is still
				// 0, so later assignments keep the original start time.
				if (_filesDownloaded == 0)
					_start = System.DateTime.Now;
				_filesDownloaded = value; 
			}
		}

		/// <summary>
		/// The total number of files that will be downloaded
		/// </summary>
		public long FilesTotal	
		{
			get{ return _filesTotal; }
			set{ 
				_filesTotal = value; 
			}
		}

		/// <summary>
		/// This download speed in KB/s
		/// </summary>
		public long AverageKBytePerSec	
		{
			get{ return _averageKBytePerSec; }
			set
			{ 
				_averageKBytePerSec = value; 
			}
		}

		/// <summary>
		/// This function calculates AverageKBytePerSec from the input byte quantity 
		/// and the time passed since the first download.
		/// </summary>
		/// <param name="bytes">amount of data downloaded in bytes since AverageKBytePerSec was last computed</param>
		public void ComputeAverage(long bytes)
		{
			// The divisor is milliseconds, so the result is bytes per millisecond, which is close
			// to KB/s. For example, 5,000,000 bytes over 2,000 ms gives 2500.
			System.TimeSpan span= new TimeSpan(System.DateTime.Now.Ticks - _start.Ticks);
			// A zero elapsed span would divide by zero, so the previous average is kept instead.
			if (span.TotalMilliseconds > 0)
				_averageKBytePerSec = bytes / Convert.ToInt64(Math.Ceiling(span.TotalMilliseconds));
		}

		/// <summary>
		/// Override the ToString method to something a bit more readable.
		/// </summary>
		public override string ToString()
		{
			return string.Format("FilesDownloaded: {0} Average: {1} k/s FilesLeft: {2}", FilesDownloaded, AverageKBytePerSec, this.FilesTotal-FilesDownloaded);
		}	

	}
}
