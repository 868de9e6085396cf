/*
 * Tracks who is working on a shared target file by writing hidden "<name>.<random>.session" files
 * beside it and scanning the directory for other instances' files. Begin writes or reuses this
 * host's session file and starts a keep-alive timer whose Update rewrites Content and Modified,
 * and End deletes it. Turning Monitoring on starts a directory timer that calls getSessions, which
 * compares the directory with lastSessions, deletes expired files and raises OnSessionsChanged.
 * Each timer stops itself while its handler runs and restarts only if its flag is still set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Timers;

namespace Zendeza.EegReviewX.Services.Session
{
	public class SessionService : IDisposable
	{
		#region [-- Fields --]
		public static readonly TimeSpan DefaultExpirationThreshold = TimeSpan.FromMinutes(30);
		public static readonly TimeSpan DefaultRefreshInterval = TimeSpan.FromSeconds(5);
		public static readonly TimeSpan DefaultKeepAliveInterval = TimeSpan.FromSeconds(2.5);
		#endregion

		#region [-- Properties --]
		public int ServiceID { get; private set; } = -1;
		public string Username { get; private set; }
		public SessionContent Content { get; set; }
		#endregion

		#region [-- Fields --]
		private string currentSessionPath;
		private Timer sessionTimer;
		private Timer directoryTimer;
		private List<SessionFile> lastSessions;
		private bool monitoring;
		private bool active;
		#endregion

		#region [-- Events --]
		public event SessionsChangedEventHandler OnSessionsChanged;
		#endregion

		#region [-- Constructors --]
		public SessionService(FileInfo file, int serviceid)
		{
			ServiceID = serviceid;
			if (!file.Exists)
				throw new FileNotFoundException();

			TargetFile = file;
			directoryTimer = new Timer() { AutoReset = true };
			directoryTimer.Interval = DefaultRefreshInterval.TotalMilliseconds;
			directoryTimer.Elapsed += DirectoryTimer_Elapsed;
			sessionTimer = new Timer() { AutoReset = true };
			sessionTimer.Interval = DefaultKeepAliveInterval.TotalMilliseconds;
			sessionTimer.Elapsed += SessionTimer_Elapsed;
		}

		/// <summary>
		/// Stopping first keeps ticks from overlapping when a write runs longer than the interval.
		/// If End runs during Update, active is false and the timer stays stopped.
		/// </summary>
		private void SessionTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			sessionTimer.Stop();
			Update();
			if (active)
				sessionTimer.Start();
		}

		/// <summary>
		/// The restart sits in finally so a scan that throws does not end monitoring.
		/// </summary>
		private void DirectoryTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			directoryTimer.Stop();
			try
			{
				getSessions();
			}
			finally
			{
				if (monitoring)
					directoryTimer.Start();
			}
		}
		#endregion

		#region [-- Properties (Exposed Representations) --]
		public bool Monitoring
		{
			get
			{
				return monitoring;
			}
			set
			{
				// Setting the current value throws, so callers must check first, as Dispose does.
				if (monitoring == value)
					throw new Exception();

				if (value)
				{
					monitoring = true;
					// Clearing the cache makes the first scan report every live session as Added.
					lastSessions = null;
					getSessions();
					directoryTimer.Start();
				}
				else
				{
					directoryTimer.Stop();
					monitoring = false;
				}
			}
		}
		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				// Turning this on reuses the last Username, which is null before any Begin call.
				if (active == value)
					throw new Exception();
				else if (value)
					Begin(Username);
				else
					End();
			}
		}
		public TimeSpan ExpirationThreshold { get; set; } = DefaultExpirationThreshold;
		public TimeSpan RefreshInterval
		{
			get
			{
				return TimeSpan.FromMilliseconds(directoryTimer.Interval);
			}
			set
			{
				if (value < TimeSpan.FromSeconds(1))
					throw new ArgumentOutOfRangeException("RefreshInterval must be greater than 1 second.");
				directoryTimer.Interval = value.TotalMilliseconds;
			}
		}
		public TimeSpan KeepAliveInterval
		{
			get
			{
				return TimeSpan.FromMilliseconds(sessionTimer.Interval);
			}
			set
			{
				if(value < TimeSpan.FromMilliseconds(500))
					throw new ArgumentOutOfRangeException("KeepAliveInterval must be greater than 500ms");
				sessionTimer.Interval = value.TotalMilliseconds;
			}
		}
		public FileInfo TargetFile { get; private set; }
		public List<SessionFile> Sessions
		{
			get
			{
				return lastSessions;
			}
		}
		#endregion

		#region [-- Methods --]
		public bool Begin(string username)
		{
			if (Active)
				return false;

			Username = username;
			getSessions();
			// A file is reused when user, host and ServiceID all match, so restarting on the same
			// machine keeps one file rather than adding another.
			var inSession = lastSessions.FirstOrDefault(s => s.Username == Username && s.Hostname == Dns.GetHostName() && s.ServiceId == ServiceID);
			if (inSession == null)
			{
				inSession = new SessionFile()
				{
					Hostname = Dns.GetHostName(),
					Username = Username,
					ServiceId = ServiceID,
					Created = DateTime.Now,
					Modified = DateTime.Now,
					Content = Content
				};
				// For a target named "data.eeg" this gives "data.eeg.<random>.session", which
				// matches the scan pattern in readSessions.
				currentSessionPath = Path.Combine(TargetFile.DirectoryName, TargetFile.Name + "." + Path.GetRandomFileName() + ".session");
			}
			else
			{
				inSession.Modified = DateTime.Now;
				currentSessionPath = inSession.FilePath;
			}

			if (!inSession.Serialize(currentSessionPath))
				return false;
			File.SetAttributes(currentSessionPath, File.GetAttributes(currentSessionPath) | FileAttributes.Hidden);
			active = true;
			sessionTimer.Start();
			return true;
		}
		public bool Update()
		{
			if (!Active)
				return false;

			SessionFile tempSession = null;
			// If the own file can no longer be read, for example after another instance deleted it
			// as expired, End then Begin writes a fresh one, and the call still returns false.
			if(SessionFile.TryDeserialize(currentSessionPath, out tempSession))
			{
				tempSession.Content = Content;
				tempSession.Modified = DateTime.Now;
				return tempSession.Serialize(currentSessionPath);
			}
			else
			{
				End();
				Begin(Username);
			}
			return false;
		}
		public bool End()
		{
			if (!Active)
				return false;

			active = false;
			sessionTimer.Stop();
			if (File.Exists(currentSessionPath))
				File.Delete(currentSessionPath);
			// readSessions treats an empty path as having no own session to filter out.
			currentSessionPath = string.Empty;
			return true;
		}		

		private void getSessions()
		{
			var args = readSessions();
			// The event fires only when a list is non-empty. When the directory timer triggers it,
			// it runs on that timer's thread.
			if (args.Added.Count > 0 || args.Changed.Count > 0 || args.Removed.Count > 0)
				OnSessionsChanged?.Invoke(this, args);
		}

		/// <summary>
		/// Synchronized locks on the instance, so scans from the timer, the Monitoring setter and
		/// Begin never run at the same time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private SessionsChangedEventArgs readSessions()
		{
			var args = new SessionsChangedEventArgs();
			if (lastSessions == null)
				lastSessions = new List<SessionFile>();

			var files = TargetFile.Directory.GetFiles(TargetFile.Name + ".*.session");

			//Check for deleted files
			foreach (var session in lastSessions)
			{
				if (!files.Any(f => f.FullName == session.FilePath))
					args.Removed.Add(session);
			}

			//Check for new or changed files
			foreach (var file in files)
			{
				var sessionInList = lastSessions.FirstOrDefault(f => f.FilePath == file.FullName);
				if (sessionInList != null)
				{
					//Check for changes in current file
					SessionFile tempFile = null;
					// Files that fail to read are skipped and keep their cached state.
					if (SessionFile.TryDeserialize(file.FullName, out tempFile))
					{
						// Any different stamp counts as a change. An unchanged stamp older than
						// the threshold means no keep-alive has written the file, so it is
						// deleted. With the 30-minute default, a stamp of 10:00 is removed at a
						// scan after 10:30.
						if (tempFile.Modified != sessionInList.Modified)
						{
							sessionInList.Content = tempFile.Content;
							sessionInList.Modified = tempFile.Modified;
							sessionInList.Username = tempFile.Username;
							sessionInList.Hostname = tempFile.Hostname;
							sessionInList.Created = tempFile.Created;
							args.Changed.Add(sessionInList);
						}
						else if (tempFile.Modified <= DateTime.Now - ExpirationThreshold)
						{
							args.Removed.Add(sessionInList);
							File.Delete(file.FullName);
						}
					}
				}
				else
				{
					//New file
					SessionFile tempFile = null;
					if (SessionFile.TryDeserialize(file.FullName, out tempFile))
					{
						// Entries are matched by this path on later scans and in Begin.
						tempFile.FilePath = file.FullName;
						var expirationDate = DateTime.Now - ExpirationThreshold;
						if (tempFile.Modified > expirationDate)
						{
							lastSessions.Add(tempFile);
							args.Added.Add(lastSessions.Last());
						}
						else
						{
							args.Removed.Add(tempFile);
							File.Delete(tempFile.FilePath);
						}	
					}
				}
			}

			// This instance's own session is dropped from all three lists and from the cache, so
			// Sessions lists only other sessions.
			if(active && !string.IsNullOrWhiteSpace(currentSessionPath))
			{
				args.Added.RemoveAll(s => s.FilePath == currentSessionPath);
				args.Changed.RemoveAll(s => s.FilePath == currentSessionPath);
				args.Removed.RemoveAll(s => s.FilePath == currentSessionPath);
				lastSessions.RemoveAll(s => s.FilePath == currentSessionPath);
			}

			// Removals are applied after the loops because the first loop iterates lastSessions.
			foreach (var session in args.Removed)
				lastSessions.Remove(session);
			return args;
		}
		#endregion

		#region [-- IDisposable Support --]
		public void Dispose()
		{
			// The guards avoid the throw on unchanged values, and turning Active off deletes this
			// instance's session file before the timers are disposed.
			if (Monitoring)
				Monitoring = false;
			if (Active)
				Active = false;
			sessionTimer.Dispose();
			directoryTimer.Dispose();
		}
		#endregion
	}
}
