using System;

namespace WiFiExplorer
{
    /// <summary>
    /// What the scan engines share: their events, and the running state that lets exactly one
    /// caller end a scan, so that ScanCompleted and ScanFailed fire once.
    /// </summary>
    public abstract class ScanEngineBase : IScanEngine
    {
        public event IScanEngine.NetworksFoundEventDelegate? NetworksFound;
        public event IScanEngine.ScanStartedEventDelegate? ScanStarted;
        public event IScanEngine.ScanCompletedEventDelegate? ScanCompleted;
        public event IScanEngine.ScanFailedEventDelegate? ScanFailed;

        private readonly object _lock = new();
        private bool _isRunning;

        public abstract void Start();

        public abstract void Stop();

        public bool IsRunning()
        {
            lock (_lock)
            {
                return _isRunning;
            }
        }

        /// <summary>
        /// Returns false when the scan is running already.
        /// </summary>
        protected bool Begin()
        {
            lock (_lock)
            {
                if (_isRunning)
                    return false;
                _isRunning = true;
                return true;
            }
        }

        protected void OnScanStarted()
        {
            ScanStarted?.Invoke(this);
        }

        /// <summary>
        /// Results are handed on only while the scan runs.
        /// </summary>
        protected void OnNetworksFound(ScanResults results)
        {
            if (IsRunning())
                NetworksFound?.Invoke(this, results);
        }

        /// <summary>
        /// Ends the scan. Stop calls it before it returns, since the main window unhooks its
        /// handlers right after.
        /// </summary>
        protected void Complete()
        {
            if (Finish())
                ScanCompleted?.Invoke(this);
        }

        /// <summary>
        /// Ends the scan; ScanCompleted goes first so that the main window, which stops the scan
        /// when told of the failure, has not unhooked it yet.
        /// </summary>
        protected void Fail(ScanEngineError error)
        {
            if (Finish())
            {
                ScanCompleted?.Invoke(this);
                ScanFailed?.Invoke(this, error);
            }
        }

        /// <summary>
        /// Returns true for the one caller that ends the running scan.
        /// </summary>
        private bool Finish()
        {
            lock (_lock)
            {
                var wasRunning = _isRunning;
                _isRunning = false;
                return wasRunning;
            }
        }
    }
}
