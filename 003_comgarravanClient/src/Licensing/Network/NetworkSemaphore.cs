#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;

using com.garravan.Client.Utils;

#endregion

namespace com.garravan.Client.Licensing.Network
{
    #region delegates and event args

    public class SearchProgressEventArgs : EventArgs
    {
        private int _progressPercentage = 0;

        /// <summary>
        /// Provides progress details about file search operation.
        /// </summary>
        /// <param name="progressPercentage">An integer of the percentage of the file search completed.</param>
        public SearchProgressEventArgs(int progressPercentage)
        {
            _progressPercentage = progressPercentage;
        }

        /// <summary>
        /// Percentage of file search completed.
        /// </summary>
        public int ProgressPercentage
        {
            get
            {
                return _progressPercentage;
            }
        }
    }

    public class SearchCompletedEventArgs : EventArgs
    {
        private bool _seatOpened = false;

        /// <summary>
        /// Provided details about the file search completion status.
        /// </summary>
        /// <param name="seatOpened">Boolean value that specifies whether a seat was successfully opened.</param>
        public SearchCompletedEventArgs(bool seatOpened)
        {
            _seatOpened = seatOpened;
        }

        /// <summary>
        /// Boolean value that specifies whether a seat was successfully opened.
        /// </summary>
        public bool SeatOpened
        {
            get
            {
                return _seatOpened;
            }
        }
    }

    #endregion

    public class NetworkSemaphore
    {
        #region public events

        public event InvalidEventHandler Invalid;
        public delegate void InvalidEventHandler(object sender, EventArgs e);
        public event SearchCompletedEventHandler SearchCompleted;
        public delegate void SearchCompletedEventHandler(object sender, SearchCompletedEventArgs e);
        public event SearchProgressEventHandler SearchProgress;
        public delegate void SearchProgressEventHandler(object sender, SearchProgressEventArgs e);

        #endregion

        private FileInfo[] _semaphoreFiles;
        private int _seatsTotal = 10;
        private LicenseError _lastError = new LicenseError(LicenseError.ActivationErrorCode.NoError);
        private string _semaphorePath = "";
        private string _semaphorePrefix = "";
        private string _semaphoreName = "";
        private string _hostName = "";
        private bool _semaphoreOpened = false;
        private FileLock _semaphoreLock;
        private bool _validationThreadEnabled = true;
        private int _validationThreadInterval = 10;
        private bool _invalidThreadCancelled = false;
        private bool _cleanupThreadEnabled = true;
        private int _cleanupThreadInterval = 10;
        private bool _semaphoreOpenedFromSearch = false;
        private BackgroundWorker _validationThread;
        private BackgroundWorker _searchThread;
        private BackgroundWorker _cleanupThread;
        // Full paths of the seats held by every semaphore in this process; the cleanup never opens
        // these, as under Mono closing any handle to a file drops the locks the process holds on it.
        private static readonly List<string> _processSeats = new List<string>();

        /// <summary>
        /// An object for the caller to use for tracking network floating licenses.
        /// </summary>
        /// <param name="semaphoreDirectory">An UNC path to a directory where the network semaphore files will be written.</param>
        /// <param name="semaphorePrefix">A four character string that will be the prefix of the semaphore files.  The actual semaphore file will have the prefix
        /// and a number on the end.  Example:  "sema001.net".</param>
        /// <param name="seatsTotal">The maximum number of allowed seats that can exist in the semaphore directory.</param>
        /// <param name="runValidationThread">A boolean to specify whether to run validation thread.  The validation thread will check to make sure the semaphore file is still valid.  Certain events
        /// like a server reboot can cause the network semaphore to become invalid.  If the software detects that the semaphore is invalid, it can notify the user that they have lost a license.</param>
        /// <param name="validationThreadInterval">An integer indicating the number of seconds to sleep between checks to see if the seat is still valid.</param>
        /// <param name="runCleanupThread">A boolean to specify whether to run cleanup thread.  The cleanup thread will attempt to delete each semaphore file that is no longer locked, sleeping
        /// for the cleanup thread interval between attempts.  This thread is used to free up seats that may have been lost because workstations switched off and didn't close the semaphore.</param>
        public NetworkSemaphore(string semaphoreDirectory, string semaphorePrefix, int seatsTotal, bool runValidationThread, int validationThreadInterval, bool runCleanupThread)
        {
            // Mapped drive paths are converted to UNC so the host name can be extracted below.
            _semaphorePath = IOHelper.ToUncPath(semaphoreDirectory);

            // Only a path given as UNC by the caller sets _hostName; local or mapped-drive input
            // leaves it empty and skips the DNS reachability checks in Open and IsValid.
            if (semaphoreDirectory.IndexOf(@"\\") == 0)
            {
                string uncPart = Path.GetPathRoot(_semaphorePath);

                // Path root of "\\server\share" is "\\server\share"; cutting at the last backslash
                // and removing "\\" leaves "server".
                _hostName = uncPart.Remove(uncPart.LastIndexOf(@"\"));
                _hostName = _hostName.Replace(@"\\", "");
            }

            // Prefix is limited to four characters; an empty prefix defaults to "sema", e.g.
            // "abcdef" becomes "abcd".
            if (semaphorePrefix.Length > 4)
                _semaphorePrefix = semaphorePrefix.Substring(0, 4);
            else if (semaphorePrefix.Length == 0)
                _semaphorePrefix = "sema";
            else
                _semaphorePrefix = semaphorePrefix;

            _seatsTotal = seatsTotal;
            _validationThreadEnabled = runValidationThread;
            _validationThreadInterval = validationThreadInterval;
            _cleanupThreadEnabled = runCleanupThread;

            _searchThread = new BackgroundWorker();
            _searchThread.WorkerSupportsCancellation = true;
            _searchThread.WorkerReportsProgress = true;
            // The search worker shares the cleanup handlers; the Boolean argument passed to
            // RunWorkerAsync tells them whether to try opening a seat.
            _searchThread.DoWork += CleanupThread_DoWork;
            _searchThread.RunWorkerCompleted += CleanupThread_RunWorkerCompleted;
            _searchThread.ProgressChanged += CleanupThread_ProgressChanged;

            if (runValidationThread)
            {
                _validationThread = new BackgroundWorker();
                _validationThread.WorkerSupportsCancellation = true;
                _validationThread.DoWork += ValidationThread_DoWork;
                _validationThread.RunWorkerCompleted += ValidationThread_RunWorkerCompleted;
            }

            if (runCleanupThread)
            {
                _cleanupThread = new BackgroundWorker();
                _cleanupThread.WorkerSupportsCancellation = true;
                _cleanupThread.WorkerReportsProgress = true;
                _cleanupThread.DoWork += CleanupThread_DoWork;
                _cleanupThread.RunWorkerCompleted += CleanupThread_RunWorkerCompleted;
                _cleanupThread.ProgressChanged += CleanupThread_ProgressChanged;
            }
        }

        #region private validation thread functions

        private void ValidationThread_DoWork(object sender, DoWorkEventArgs e)
        {
            do
            {
                // Sleeps before the first check, so a lost seat goes unnoticed for up to one
                // interval after opening.
                System.Threading.Thread.Sleep(_validationThreadInterval * 1000);

                if ((sender as BackgroundWorker).CancellationPending)
                {
                    _invalidThreadCancelled = true;
                    e.Cancel = true;
                    break;
                }
            } while (IsValid);
        }

        private void ValidationThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Invalid is raised only when the loop ended because validity was lost, not when Close
            // cancelled it.
            if (_invalidThreadCancelled == false)
                OnInvalid(new EventArgs());
        }

        #endregion

        #region private cleanup thread and search functions

        private void CleanupThread_DoWork(object sender, DoWorkEventArgs e)
        {
            // True means search mode (open a seat after freeing a file); false means background
            // cleanup mode.
            bool openSeat = (bool)e.Argument;
            int usedSeats = 1;
            DirectoryInfo thisDirectory;

            // When a seat is already open, the file list captured by Open is reused rather than
            // re-read.
            if (_semaphoreOpened == false)
            {
                thisDirectory = new DirectoryInfo(_semaphorePath);

                if (thisDirectory.Exists == false)
                {
                    _lastError = new LicenseError(LicenseError.ActivationErrorCode.NetworkTotalCheckFailed);
                    return;
                }

                _semaphoreFiles = thisDirectory.GetFiles(_semaphorePrefix + "*.net", SearchOption.TopDirectoryOnly);
            }

            int totalNumberOfFiles = _semaphoreFiles.Length;

            System.Threading.Thread.Sleep(2000);

            foreach (FileInfo thisFileInfo in _semaphoreFiles)
            {
                if (((BackgroundWorker)sender).CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                try
                {
                    // A locked file can still be deleted under Mono, so a file is deleted only when
                    // it is no seat of this process and can be locked here, which the lock on a live
                    // seat of another client prevents; the probe deletes the file as it unlocks.
                    FileLock probe = new FileLock(thisFileInfo.FullName, FileLock.FileLockDeleteMode.AlwaysRequired);
                    bool deleted;

                    lock (_processSeats)
                        deleted = (_processSeats.Contains(thisFileInfo.FullName) == false) && probe.Lock() && probe.Unlock();

                    if (openSeat && deleted)
                    {
                        // Opening right after a deletion claims the freed slot; on success the
                        // loop stops.
                        if (Open())
                        {
                            _semaphoreOpenedFromSearch = true;
                            break;
                        }
                    }
                }
                catch
                {
                }

                if (openSeat == false)
                    System.Threading.Thread.Sleep(_cleanupThreadInterval * 1000);
                else
                {
                    // Progress is files processed over total, e.g. 3 of 12 files gives 25.
                    int percentComplete = (int)(((double)usedSeats / (double)totalNumberOfFiles) * 100);

                    // Progress always goes through the search worker, which is the only one
                    // driving this branch.
                    _searchThread.ReportProgress(percentComplete);

                    usedSeats++;
                }
            }
        }

        private void CleanupThread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnSearchProgress(new SearchProgressEventArgs(e.ProgressPercentage));
        }

        private void CleanupThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OnSearchCompleted(new SearchCompletedEventArgs(_semaphoreOpenedFromSearch));
        }

        /// <summary>
        /// Stops the current search operation.  Any operating system API calls that are made to detect file systems directories and files will not stop until those API calls
        /// return a value.  This function may not stop the cleanup thread from clearing unused semaphore files and actually consuming an avail license near the end of the search.
        /// </summary>
        public void CancelSearch()
        {
            if (_searchThread.IsBusy)
                _searchThread.CancelAsync();
        }

        #endregion

        #region private lock functions

        private bool MyLock(FileInfo[] semaphoreFiles)
        {
            string lockName;
            List<int> nums = new List<int>();
            int seatNum = 0;
            bool freeTaken = false;

            if (semaphoreFiles.Length > 0)
            {
                foreach (FileInfo thisFileInfo in semaphoreFiles)
                {
                    string wName = Path.GetFileNameWithoutExtension(thisFileInfo.Name);
                    int theNumber;

                    // Only names of the form prefix plus an integer count, e.g. "sema007" parses
                    // to 7; other matching files are ignored.
                    if ((wName.Length > _semaphorePrefix.Length) && (Int32.TryParse(wName.Substring(_semaphorePrefix.Length), out theNumber)))
                        nums.Add(theNumber);
                }

                nums.Sort();

                // The lowest gap in the sorted numbers is chosen: {0,1,3} gives seat 2, {0,1,2}
                // gives 3, and a list not starting at 0 gives seat 0.
                if (nums[0] == 0)
                {
                    for (int i = 0; i < nums.Count - 1; i++)
                    {
                        if (nums[i] + 1 != nums[i + 1])
                        {
                            seatNum = i + 1;
                            freeTaken = true;
                            break;
                        }
                    }

                    if (freeTaken == false)
                        seatNum = nums.Count;
                }
            }

            lockName = _semaphorePrefix + seatNum.ToString() + ".net";

            // Seat numbers are zero-padded to three digits, e.g. 7 becomes "sema007.net"; 1000 and
            // above are not padded.
            if (seatNum < 10)
                lockName = lockName.Insert(_semaphorePrefix.Length, "00");
            else if (seatNum < 100)
                lockName = lockName.Insert(_semaphorePrefix.Length, "0");

            string lockPath = Path.Combine(_semaphorePath, lockName);

            // The lock file is created and held locked, so the cleanup of other clients leaves it
            // while this seat is in use; it is listed as a seat of this process under the lock the
            // cleanup takes, so no cleanup here opens it in between.
            _semaphoreLock = new FileLock(lockPath, true, FileLock.FileLockDeleteMode.AlwaysRequired);

            lock (_processSeats)
            {
                if (_semaphoreLock.Lock())
                {
                    _semaphoreName = Path.GetFullPath(lockPath);
                    _processSeats.Add(_semaphoreName);
                    return true;
                }
            }

            _lastError = new LicenseError(LicenseError.ActivationErrorCode.NetworkLockTakenByUnknown, _semaphoreLock.LastException);
            return false;
        }

        #endregion

        #region public functions

        /// <summary>
        /// Closes the semaphore object and all associated objects.
        /// </summary>
        public virtual void Close()
        {
            if (_semaphoreOpened)
            {
                // State is cleared before unlocking so that IsValid and Open see the seat as
                // closed even if Unlock fails.
                _semaphoreOpened = false;
                lock (_processSeats)
                    _processSeats.Remove(_semaphoreName);
                _semaphoreName = "";

                if (_semaphoreLock != null)
                    _semaphoreLock.Unlock();

                if (_validationThreadEnabled)
                    if (_validationThread.IsBusy)
                        _validationThread.CancelAsync();
            }
        }

        /// <summary>
        /// Attempts to open a seat out of the specified network semaphore.  If a seat is available, a network semaphore file will be locked.
        /// </summary>
        /// <returns>Returns True if a seat was opened or False if a seat could not be opened.</returns>
        public virtual bool Open()
        {
            // Opening twice is a no-op and keeps the existing seat.
            if (_semaphoreOpened)
                return true;

            _lastError = new LicenseError(LicenseError.ActivationErrorCode.NoError);
            DirectoryInfo thisDirectory = new DirectoryInfo(_semaphorePath);

            if (thisDirectory.Exists == false)
            {
                _lastError = new LicenseError(LicenseError.ActivationErrorCode.NetworkTotalCheckFailed);
                return false;
            }

            if (String.IsNullOrEmpty(_hostName) == false)
            {
                try
                {
                    // The server name must resolve before the folder is trusted, failing fast when
                    // the host is gone.
                    Dns.GetHostAddresses(_hostName);
                }
                catch
                {
                    _lastError = new LicenseError(LicenseError.ActivationErrorCode.NetworkTotalCheckFailed);
                    return false;
                }
            }

            _semaphoreFiles = thisDirectory.GetFiles(_semaphorePrefix + "*.net", SearchOption.TopDirectoryOnly);

            // Seats are limited by counting existing files, so stale unlocked files still count
            // against the total until cleanup deletes them.
            if (_semaphoreFiles.Length < _seatsTotal)
            {
                if (MyLock(_semaphoreFiles) == false)
                    return false;

                _semaphoreOpened = true;

                if (_validationThreadEnabled)
                    if (_validationThread.IsBusy == false)
                        _validationThread.RunWorkerAsync();

                // Cleanup runs with false, so it only deletes stale files and never opens a second
                // seat.
                if (_cleanupThreadEnabled)
                    if (_cleanupThread.IsBusy == false)
                        _cleanupThread.RunWorkerAsync(false);

                return true;
            }
            else
            {
                _lastError = new LicenseError(LicenseError.ActivationErrorCode.NetworkTotalCheckExceeded);
                return false;
            }
        }

        /// <summary>
        /// Begin search to locate unused semaphore files and attempt to open a seat.
        /// </summary>
        public void Search()
        {
            // Search is ignored while a seat is open or a search is already running.
            if (_semaphoreOpened == false)
                if (_searchThread.IsBusy == false)
                    _searchThread.RunWorkerAsync(true);
        }

        #endregion

        #region public access functions

        /// <summary>
        /// The number of seconds to sleep between steps of the cleanup process.
        /// </summary>
        public int CleanupThreadInterval
        {
            get
            {
                return _cleanupThreadInterval;
            }

            set
            {
                _cleanupThreadInterval = value;
            }
        }
        
        /// <summary>
        /// A value to indicate if the semaphore is open and valid.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                bool isValid = true;

                if (_semaphoreOpened == false)
                    isValid = false;

                if (_semaphoreLock == null)
                    isValid = false;

                if ((isValid) && (String.IsNullOrEmpty(_hostName) == false))
                {
                    try
                    {
                        Dns.GetHostAddresses(_hostName);
                    }
                    catch
                    {
                        isValid = false;
                    }
                }

                // Loss of the file lock, for example after a server reboot, makes the seat
                // invalid.
                if ((isValid) && (_semaphoreLock.IsLocked == false))
                    isValid = false;

                // Reading this property has the side effect of closing the semaphore whenever it
                // is not valid.
                if (isValid == false)
                    Close();

                return isValid;
            }
        }

        /// <summary>
        /// An object that contains details about the last error encountered.
        /// </summary>
        public LicenseError LastError
        {
            get
            {
                return _lastError;
            }
        }

        /// <summary>
        /// The number of semaphores currently active in the semaphore path.
        /// </summary>
        public int SeatsActive
        {
            get
            {
                DirectoryInfo thisDirectory = new DirectoryInfo(_semaphorePath);

                if (thisDirectory.Exists == false)
                {
                    _lastError = new LicenseError(LicenseError.ActivationErrorCode.NetworkTotalCheckFailed);
                    // Returns -1 when the folder is missing, which makes SeatsAvailable come out
                    // as SeatsTotal + 1.
                    return -1;
                }

                return thisDirectory.GetFiles(_semaphorePrefix + "*.net", SearchOption.TopDirectoryOnly).Length;
            }
        }

        /// <summary>
        /// The number of semaphores currently available for opening.
        /// </summary>
        public int SeatsAvailable
        {
            get
            {
                return SeatsTotal - SeatsActive;
            }
        }

        /// <summary>
        /// The total number of semaphores allowable in the semaphore path.
        /// </summary>
        public int SeatsTotal
        {
            get
            {
                return _seatsTotal;
            }

            set
            {
                _seatsTotal = value;
            }
        }

        /// <summary>
        /// The name of the opened network semaphore.
        /// </summary>
        public string SemaphoreName
        {
            get
            {
                if (String.IsNullOrEmpty(_semaphoreName) == false)
                    return Path.GetFileName(_semaphoreName);
                else
                    return "";
            }
        }

        /// <summary>
        /// The path to the network semaphore.
        /// </summary>
        public string SemaphorePath
        {
            get
            {
                return _semaphorePath;
            }

            set
            {
                _semaphorePath = value;
            }
        }

        /// <summary>
        /// The prefix of the network semaphore files.
        /// </summary>
        public string SemaphorePrefix
        {
            get
            {
                return _semaphorePrefix;
            }

            set
            {
                _semaphorePrefix = value;
            }
        }

        /// <summary>
        /// The number of seconds to sleep between checks during the validation process.
        /// </summary>
        public int ValidationThreadInterval
        {
            get
            {
                return _validationThreadInterval;
            }

            set
            {
                _validationThreadInterval = value;
            }
        }

        #endregion

        #region event invokers

        private void OnInvalid(EventArgs e)
        {
            if (Invalid != null)
                Invalid(this, e);
        }

        private void OnSearchProgress(SearchProgressEventArgs e)
        {
            if (SearchProgress != null)
                SearchProgress(this, e);
        }

        private void OnSearchCompleted(SearchCompletedEventArgs e)
        {
            if (SearchCompleted != null)
                SearchCompleted(this, e);
        }

        #endregion
    }
}
