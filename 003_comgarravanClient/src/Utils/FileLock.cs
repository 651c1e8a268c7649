using System;
using System.IO;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// Class for handling exclusive locks on a file
    /// </summary>
    /// <remarks>If possible, use this object with the using statement so that Dispose is called and the file lock is properly released.</remarks>
    public class FileLock
    {
        #region FileLockDeleteMode enum

        /// <summary>
        /// Defines the different modes that are available when attempting to delete the file from a FileLock
        /// </summary>
        public enum FileLockDeleteMode
        {
            /// <summary>
            /// This mode will disable the auto-delete feature, which is the default behavior
            /// </summary>
            Never = 0,

            /// <summary>
            /// This mode will make FileLock attempt to delete the file as it releases the file lock, but it will ignore any errors that occur
            /// </summary>
            WhenPossible = 1,

            /// <summary>
            /// This mode will make FileLock attempt to delete the file as it release the file lock, but it will report any errors that occur to the caller
            /// </summary>
            AlwaysRequired = 2
        }

        #endregion

        #region Private member variables

        /// <summary>
        /// Specifies whether or not to create a missing file, if the file doesn't currently exist
        /// </summary>
        private bool createMissing = false;

        /// <summary>
        /// Specifies the most recent exception that was generated when attempting to lock the file
        /// </summary>
        private Exception lastException;

        /// <summary>
        /// Specifies the mode that tells FileLock what to do when attempting to delete the file
        /// </summary>
        private FileLockDeleteMode deleteMode = FileLockDeleteMode.Never;

        /// <summary>
        /// Specifies the file stream that is created while the file is locked
        /// </summary>
        private FileStream fileStream = null;

        /// <summary>
        /// Specifies the path to the file on disk
        /// </summary>
        private string filePath = "";

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Constructor for specifying the file path of the file lock
        /// </summary>
        /// <param name="filePath">Path to the file to lock</param>
        public FileLock(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Constructor for specifying the file path and the delete mode of the file lock
        /// </summary>
        /// <param name="filePath">Path to the file to lock</param>
        /// <param name="deleteMode">Specifies how the file lock should behave when deleting of the file</param>
        public FileLock(string filePath, FileLockDeleteMode deleteMode)
        {
            this.filePath = filePath;
            this.deleteMode = deleteMode;
        }

        /// <summary>
        /// Constructor for specifying the file path, whether or not to create the file if it doesn't exist, and the delete
        /// mode of the file lock
        /// </summary>
        /// <param name="filePath">Path to the file to lock</param>
        /// <param name="createMissing">True to create a file if no file exists, otherwise false to make no attempt to create a file</param>
        /// <param name="deleteMode">Specifies how the file lock should behave when deleting of the file</param>
        public FileLock(string filePath, bool createMissing, FileLockDeleteMode deleteMode)
        {
            this.filePath = filePath;
            this.createMissing = createMissing;
            this.deleteMode = deleteMode;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Acquires an exclusive lock on the file specified in the constructor
        /// </summary>
        /// <returns>True if the lock was successfully acquired, otherwise false</returns>
        public bool Lock()
        {
            // Clearing first means LastException only ever describes the failure of this call,
            // never an earlier one.
            lastException = null;

            // Calling Lock again while already holding the lock is a no-op that succeeds, so it
            // never opens a second stream on the same file.
            if (IsLocked)
                return true;

            try
            {
                // Without createMissing a missing file makes the open throw, and Lock returns
                // false with that exception in LastException.
                fileStream = new FileStream(filePath, createMissing ? FileMode.OpenOrCreate : FileMode.Open);
                // The locked range is the length at the time of locking, so bytes appended later
                // fall outside it.
                fileStream.Lock(0, fileStream.Length);

                return true;
            }
            catch (Exception ex)
            {
                // The stream is dropped so IsLocked reports false after a failed attempt.
                fileStream = null;
                lastException = ex;

                return false;
            }
        }

        /// <summary>
        /// Releases an exclusive lock on the file specified in the constructor
        /// </summary>
        /// <returns>True if the lock was successfully released and optional file deletion was successful, otherwise false</returns>
        public bool Unlock()
        {
            lastException = null;

            // If file isn't locked, just return true
            if (!IsLocked)
                return true;

            // Release the lock
            try
            {
                // The unlock range must match the one passed to Lock; it uses the current length,
                // which equals it only if the file size has not changed.
                fileStream.Unlock(0, fileStream.Length);
                fileStream.Close();
                // Clearing the field marks the lock as released even if the delete below then
                // fails.
                fileStream = null;
            }
            catch (Exception ex)
            {
                lastException = ex;

                return false;
            }

            // Attempt to delete the file now that the lock has been released
            if (deleteMode != FileLockDeleteMode.Never)
            {
                // Deletion runs only after the stream is closed, because the open handle would
                // otherwise block it.
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception ex)
                {
                    lastException = ex;

                    // With WhenPossible the delete error is still kept in LastException, but
                    // Unlock reports success.
                    if (deleteMode == FileLockDeleteMode.AlwaysRequired)
                        return false;
                }
            }

            return true;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Returns the path to the file being locked
        /// </summary>
        public string FilePath
        {
            get
            {
                return filePath;
            }
        }

        /// <summary>
        /// Returns a value determining whether or not the file is currently locked
        /// </summary>
        public bool IsLocked
        {
            get
            {
                if (fileStream == null)
                    return false;

                try
                {
                    // This just checks to see if stream is still open
                    fileStream.SetLength(fileStream.Length);

                    return true;
                }
                catch (Exception ex)
                {
                    // A getter that records an exception means reading IsLocked can overwrite
                    // LastException.
                    lastException = ex;

                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the most recent exception that was generated when calling Lock
        /// </summary>
        public Exception LastException
        {
            get
            {
                return lastException;
            }
        }

        #endregion
    }
}
