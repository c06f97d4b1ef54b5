/*
 * Downloads a URL into a file with a time limit. DownloadFile resets LastError, builds a
 * FileDownloader that carries the credentials, and starts a worker thread on RunDownload, which
 * fills the downloader's memory buffer or records the exception in LastError. The calling thread
 * waits up to Timeout milliseconds. If the worker has finished and no error was recorded, the
 * buffer is written to the target file; a recorded error is rethrown on the calling thread;
 * otherwise the worker is aborted and a timeout WebException is thrown. Address, LastError and
 * _downloadFile are shared between the two threads.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;

namespace EPiServer.Install
{
	public class FaultTolerantWebClient
	{
		internal string Address;
		internal ICredentials UserCredentials;
		internal Int32 TimeoutMilliseconds;
		internal Exception LastError = null;

		private FileDownloader _downloadFile;

		public FaultTolerantWebClient()
		{
		}

		public ICredentials Credentials
		{
			get{return UserCredentials;}
			set{UserCredentials = value;}
		}


		public int Timeout
		{
			get { return TimeoutMilliseconds; }
			set { TimeoutMilliseconds = value; }
		}

		public void DownloadFile(string address, string fileName)
		{
			Address = address;
			LastError = null;

			_downloadFile = new FileDownloader();
			_downloadFile.Credentials = this.Credentials;
			
			Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.RunDownload));
			thread.Start();

			// Join returns false if the worker is still running when the wait ends. With Timeout
			// left at its default of 0, it returns at once, so the call counts as timed out unless
			// the worker has already ended.
			bool ret = thread.Join(Timeout);
			if (ret && LastError == null)
			{
				// worked fine
				_downloadFile.SaveToFile(fileName);
			}
			else
			{
				if (LastError != null)
				{
				    // error, bubble up
					throw LastError;
				}
				else
				{
					// The worker gets one more second to unwind after Abort and is interrupted if
					// it is still alive.
					thread.Abort();
					if (!thread.Join(1000))
						thread.Interrupt();
					throw new WebException("Request timed out", WebExceptionStatus.Timeout);
				}
			}
			
		}

		internal void RunDownload()
		{
			try
			{
				_downloadFile.FetchToBuffer(Address);
				LastError = null;
			}
			catch (Exception ex)
			{
				LastError = ex;
			}
		}


		private class FileDownloader
		{
			internal ICredentials UserCredentials; 
			internal MemoryStream Buffer;

			internal static int BufferSize = 8192;

			public FileDownloader()
			{}

			internal ICredentials Credentials {
				get{ return UserCredentials;}
				set{UserCredentials=value;}
			}
			internal MemoryStream DownloadedData {
				get{return Buffer;}
				set{Buffer=value;}
			}

			/// <summary>
			/// count only sizes the read buffer and does not limit how much is copied, because the
			/// loop runs until Read returns 0. A negative count, such as an unknown ContentLength
			/// of -1, falls back to 8192. A count of 1000 gives a 1000-byte buffer, and a count of
			/// 0 gives an empty buffer, so nothing is copied.
			/// </summary>
			internal void CopyStream(Stream input, Stream output, long count)
			{
				if (count < 0)
					count = BufferSize;
				int bytesRead;
				byte[] buffer = new byte[Math.Min(BufferSize, count)];
				do
				{
					bytesRead = input.Read(buffer, 0, buffer.Length);
					output.Write(buffer, 0, bytesRead);
				} while (bytesRead != 0);
			}


			/// <summary>
			/// Closes the buffer after writing, so it can be saved only once per fetch.
			/// </summary>
			public void SaveToFile(string fileName)
			{
				bool copied = false;
				try
				{
					FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
					try
					{
						CopyStream(DownloadedData, fs, DownloadedData.Length);
					}
					finally 
					{
						if (DownloadedData != null)
							DownloadedData.Close();
						if (fs != null)
							fs.Close();
					}
					// A partially written file is deleted only when an exception happened.
					copied = true;
				}
				finally
				{
					if (!copied)
					{
						try
						{
							File.Delete(fileName);
						}
						catch
						{}
					}
				}
			}

			public void FetchToBuffer(string url)
			{
				// must clear before start
				this.DownloadedData = null;
				
				WebRequest webRequest = null;
				WebResponse webResponse;
				Stream rStream;
				WebHeaderCollection headerCollection = null;
				bool fetched = false;
				try
				{
					webRequest = WebRequest.Create(url);
					webRequest.Credentials = this.Credentials;
					webResponse = webRequest.GetResponse();
					headerCollection = webResponse.Headers;
					rStream = webResponse.GetResponseStream();
					this.DownloadedData = new MemoryStream();
					try
					{
						CopyStream(rStream, DownloadedData, webResponse.ContentLength);
					}
					finally
					{
						if (rStream != null)
							rStream.Close();
					}
					// On success the buffer is rewound for SaveToFile, and on failure it is closed.
					fetched = true;
				}
				catch(Exception ex)
				{
					// WebException and SecurityException pass through unchanged, and any other
					// failure is wrapped in a WebException that keeps the original as its inner
					// exception.
					if (ex is WebException || ex is System.Security.SecurityException)
						throw;
					throw new WebException(ex.Message, ex);
				}
				finally
				{
					if (DownloadedData != null)
					{
						if (fetched)
							DownloadedData.Seek(0, SeekOrigin.Begin);	
						else
							DownloadedData.Close();	
					}

				}
			}
		}
	}
}
