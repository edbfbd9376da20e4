/*
 * Keeps a licence dongle login alive for the process and reacts when a refresh fails. GetInstance
 * hands out one lazily created instance. Initialize must run once before Start, Stop or any timer
 * fires, because it creates the checker and all three timers. The periodic timer refreshes the
 * login. When a refresh fails, that timer stops itself, raises PeriodicRefreshFailed and starts
 * the countdown refresh timer and the countdown timer, and Start checks the shared
 * isCountdownActive flag. A later successful retry goes back to periodic mode and raises
 * HardlockAccessRestored, while an expired countdown stops both countdown timers and raises
 * CountdownExpired.
 */
using System;
using System.Windows.Forms;
using System.Timers;
using BaseLibrary.Misc;
using Timer = System.Timers.Timer;

namespace BaseLibrary.Hardlock
{
    public sealed class HardlockDemon : IDisposable
    {
        private bool disposed;

        /// <summary>
        /// Set while the two countdown timers run, so that Start does not restart the periodic
        /// timer in the middle of a countdown.
        /// </summary>
        private bool isCountdownActive;

        private readonly int periodicRefreshIntervalMS;

        private readonly int countdownRefreshIntervalMS;
        
        private readonly int countdownIntervalMS;

        private Timer hlPeriodicRefreshTimer;

        private Timer hlCountdownRefreshTimer;

        private Timer countdownTimer;

        private LicenceChecker checker;

        public bool IsRunning
        {
            get
            {
                return hlCountdownRefreshTimer != null && hlPeriodicRefreshTimer.Enabled;
            }
        }

        public LicenceChecker LicenseChecker
        {
            get
            {
                return checker;
            }
        }

        /// <summary>
        /// Each event starts out with an empty handler, so it can be raised without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event EventHandler<RefreshFailedEventArgs> PeriodicRefreshFailed = (a, b) => { };

        public event EventHandler<EventArgs> HardlockAccessRestored = (a, b) => { };

        public event EventHandler<EventArgs> CountdownExpired = (a, b) => { };

        /// <summary>
        /// Private so that the only instance is the one built in Nested; the intervals are fixed
        /// here and cannot be changed later.
        /// </summary>
        private HardlockDemon() 
        {
            // With these values the login is refreshed every 50 s, a lost login is retried every
            // 30 s, and the countdown gives up after 300000 ms, that is 5 minutes.
            periodicRefreshIntervalMS = 50000;
            countdownRefreshIntervalMS = 30000;
            countdownIntervalMS = 300000;
        }

        public void Initialize()
        {
            // Uses the file path of the running process's main module as the application path.
            Initialize(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
        }

        public void Initialize(string applicationPath)
        {
            // checker doubles as the initialized flag. It is assigned before the status check, so
            // even a failed Initialize makes later calls hit this guard; Dispose sets it back to
            // null.
            if (checker != null)
                throw new ApplicationException("Method 'Initialize' was called already!");

            try
            {
                // Initialize and check
                checker = new LicenceChecker(applicationPath);
                // Any non-zero status aborts initialization, and the status and the checker's last
                // error text go into the message.
                int hardlockStatus = checker.getProductLicenceStatus();

                // Check if dongle status is OK
                if (hardlockStatus != 0)
                    throw new Exception(String.Format(HardlockResource.HARDLOCK_ERROR_STATUS, hardlockStatus, checker.getLastErrorMessage()));

                //Timer, der periodisch die Sperre auffrischt
                hlPeriodicRefreshTimer = new Timer(periodicRefreshIntervalMS);
                // The timers are only created here, not started; AutoReset is left at its default,
                // so each one fires repeatedly until it is stopped.
                hlPeriodicRefreshTimer.Elapsed += new ElapsedEventHandler(hlPeriodicRefreshTimer_Elapsed);

                //Timer, der beim Wideraufnehmen des Sperredienstes die Sperrfreigabe erteilt
                hlCountdownRefreshTimer = new Timer(countdownRefreshIntervalMS);
                hlCountdownRefreshTimer.Elapsed += new ElapsedEventHandler(hlCountdownRefreshTimer_Elapsed);

                //Der Countdown-Timer startet das Herunterfahren, wenn für eine bestimmte Zeit kein Sperrdienst aufgefunden wird
                countdownTimer = new Timer(countdownIntervalMS);
                countdownTimer.Elapsed += new ElapsedEventHandler(countdownTimer_Elapsed);

                disposed = false;
            }
            catch (Exception ex)
            {
                // The error is shown to the user and then rethrown unchanged, so callers still see
                // the failure.
                MessageBox.Show(ex.Message, ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);

                throw;
            }
        }

        public void Start()
        {
            // During a countdown the periodic timer is restarted only by a successful retry in
            // hlCountdownRefreshTimer_Elapsed.
            if (!isCountdownActive)
                hlPeriodicRefreshTimer.Start();
        }

        public void Stop()
        {
            // Only the periodic timer is stopped; a countdown that is already running keeps going.
            hlPeriodicRefreshTimer.Stop();
        }

        public static HardlockDemon GetInstance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// Runs on a thread-pool thread because no SynchronizingObject is set. On failure the timer
        /// is stopped first, so it does not fire again while the blocking message box below is
        /// open.
        /// </summary>
        private void hlPeriodicRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                checker.refreshHLLogin();
            }
            catch (Exception)
            {
                // falls der Sperrrefresh fehlschlägt
                hlPeriodicRefreshTimer.Stop();
                string errorMsg = checker.getLastErrorMessage();

                // The last argument is the countdown in minutes: 300000 / 1000 / 60 = 5.
                string message = string.Format(HardlockResource.HARDLOCK_ERROR, Environment.NewLine, errorMsg, Environment.NewLine, countdownIntervalMS / 1000 / 60);
                PeriodicRefreshFailed(this, new RefreshFailedEventArgs(message));

                //Timer starten
                hlCountdownRefreshTimer.Start();
                countdownTimer.Start();

                isCountdownActive = true;

                MessageBox.Show(message, ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Retries every 30 s during a countdown. A success undoes the failure handling; a failure
        /// is swallowed, so the next tick tries again until countdownTimer fires.
        /// </summary>
        private void hlCountdownRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                checker.refreshHLLogin();

                // Falls das der Sperrdienst wieder vorhanden ist:
                //Timer abschalten
                hlCountdownRefreshTimer.Stop();
                countdownTimer.Stop();
                hlPeriodicRefreshTimer.Start();

                isCountdownActive = false;

                // Subscribers are notified before the message box, which blocks this thread until
                // the user closes it.
                HardlockAccessRestored(this, new EventArgs());

                // Meldung für den Benutzer
                MessageBox.Show(HardlockResource.HARDLOCK_ACCESS_RESTORED, ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception)
            {
                // falls der Sperrdienst überhaupt nicht findbar ist
                // falls der Sperrrefresh fehlschlägt
            }


        }

        /// <summary>
        /// Fires when the countdown runs out without a successful retry; it stops both countdown
        /// timers and leaves the reaction to CountdownExpired subscribers.
        /// </summary>
        private void countdownTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            hlCountdownRefreshTimer.Stop();
            countdownTimer.Stop();

            CountdownExpired(this, new EventArgs());
        }

        public void Dispose()
        {
            // Further calls after the first do nothing.
            if (disposed) 
                return;

            GC.SuppressFinalize(this);
            CleanUpManagedResources();

            disposed = true;
        }

        /// <summary>
        /// Each field may be null if Initialize never ran or failed early, hence the checks;
        /// checker is set to null so that Initialize can run again.
        /// </summary>
        private void CleanUpManagedResources()
        {
            if (hlPeriodicRefreshTimer != null)
            {
                hlPeriodicRefreshTimer.Stop();
                hlPeriodicRefreshTimer.Dispose();
            }

            if (hlCountdownRefreshTimer != null)
            {
                hlCountdownRefreshTimer.Stop();
                hlCountdownRefreshTimer.Dispose();
            }

            if (countdownTimer != null)
            {
                countdownTimer.Stop();
                countdownTimer.Dispose();
            }

            if (checker != null) 
            {
                checker.Dispose();
                checker = null;
            }
        }

        /// <summary>
        /// Holds the single instance. Its static constructor runs once, on the first GetInstance
        /// call.
        /// </summary>
        private class Nested
        {
            internal static readonly HardlockDemon instance;

            static Nested()
            {
                instance = new HardlockDemon();
            }
        }
    }
}
