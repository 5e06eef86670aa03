namespace ExitGames.Client.DemoParticle
{
    using System;

    /// <summary>
    /// Polling interval timer: it never fires on its own, the caller reads ShouldExecute and then
    /// calls Reset.
    /// </summary>
    public class TimeKeeper
    {
        private bool alwaysExecute;
        private int interval;
        private bool isEnabled;
        /// <summary>
        /// Environment.TickCount is an int in milliseconds that wraps; unchecked subtraction still
        /// gives the elapsed time across the wrap.
        /// </summary>
        private int lastExecutionTime = Environment.TickCount;

        /// <summary>Initializes a new instance of the <see cref="P:TimeKeeper"/> class.</summary>
        /// <param name="interval">Interval in milliseconds.</param>
        public TimeKeeper(int interval)
        {
            this.IsEnabled = true;
            this.Interval = interval;
        }

        /// <summary>Gets or sets the interval in which this timer should "ShouldExecute" in milliseconds.</summary>
        public int Interval
        {
            get
            {
                return this.interval;
            }
            set
            {
                this.interval = value;
            }
        }

        /// <summary>Gets or sets a value indicating whether this <see cref="P:TimeKeeper"/> is enabled.</summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
            }
        }

        /// <summary>Gets or sets a value indicating whether [should execute].</summary>
        /// <value><c>true</c> if [should execute]; otherwise, <c>false</c>.</value>
        public bool ShouldExecute
        {
            get
            {
                // True only while enabled, and then either when forced or strictly after Interval
                // ms. Example: Interval 100, last 5000, true at 5101 but not at 5100.
                return this.IsEnabled && (this.alwaysExecute || (Environment.TickCount - this.lastExecutionTime > this.Interval));
            }
            set
            {
                // Setting only forces the next reads to true until Reset; it does not touch the
                // stored time.
                this.alwaysExecute = value;
            }
        }

        /// <summary>Resets the last execution time of this timer to the
        ///             current <see cref="P:Environment.TickCount"/>. It also resets
        ///             <see cref="P:TimeKeeper.ShouldExecute">ShouldExecute</see>.</summary>
        public void Reset()
        {
            // Clears the force flag too, so a forced run is not repeated on the next read.
            this.alwaysExecute = false;
            this.lastExecutionTime = Environment.TickCount;
        }
    }
}
