/*
 * Reports overall progress as a percentage across a sequence of weighted steps. Start takes each
 * step's share of the total and its expected duration in seconds, then starts a 500 ms timer. For
 * timed steps the timer estimates progress from elapsed time; for steps with zero duration the
 * caller reports progress through Update. NextStep moves the running total past the finished step,
 * and Stop raises a final 100. ProgressPercent is raised both from the timer's thread-pool thread
 * and from the thread calling Update.
 */
using System;
using System.Timers;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    internal class Progress : IDisposable
    {
        public event EventHandler<EventArgs<Int32>> ProgressPercent;
        /// <summary>
        /// Each step's share of the overall percentage; NextStep adds the current share to
        /// progressPreviousSteps when leaving a step.
        /// </summary>
        private Int32[] step;
        private Int32[] stepTime;
        /// <summary>
        /// -1 means not running, and Update and the timer handler do nothing in that state.
        /// </summary>
        private Int32 currentStep = -1;

        private Timer timer;
        
        private Int64 stepStartTime;
        private Int32 progressPreviousSteps;
        private Int32 currentProgressPercent;

        public Progress()
        {
            timer = new Timer(500.0);
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
        }

        /// <summary>
        /// Starts the Progress.StepCount must be equal to Progress.StepTime.Length
        /// </summary>
        /// <param name="step"></param>
        /// <param name="stepTime">Aprox time for step, if time is unknown set stepTime to 0 for step</param>
        public void Start(Int32[] step, Int32[] stepTime)
        {
            if (step.Length != stepTime.Length)
            {
                // Mismatched arrays leave the previous state unchanged, so a Progress that was
                // never started stays idle.
                return;
            }
            this.currentStep = 0;
            this.currentProgressPercent = 0;
            this.stepStartTime = Environment.TickCount;
            this.progressPreviousSteps = 0;
            this.stepTime = stepTime;

            for (Int32 i = 0; i < stepTime.Length; i++)
            {
                // The field refers to the caller's array, so the seconds in that array are
                // converted to milliseconds in place.
                this.stepTime[i] = this.stepTime[i] * 1000;
            }

            this.step = step;

            this.timer.Start();
        }

        public void Stop()
        {
            this.currentStep = -1;
            // Raises 100 whenever Stop runs, including when NextStep is called on the last step.
            this.ProgressPercent(this, new EventArgs<int>(100));
            this.timer.Stop();
        }

        public void NextStep()
        {
            // Calling NextStep on the last step ends progress instead of moving past the end of
            // the arrays.
            if (this.currentStep >= this.step.Length - 1)
            {
                this.Stop();
                return;
            }

            try
            {
                this.progressPreviousSteps += this.step[this.currentStep];
                this.stepStartTime = Environment.TickCount;
                this.currentStep++;
            }
            catch
            {
               /*Do nothing*/
            }
        }

        public void Update(Int32 progressThisStep)
        {
            if (this.currentStep == -1)
            {
                return;
            }

            try
            {
                if (this.stepTime[this.currentStep] == 0)
                {
                    //Unknown step time, fire directly a new progress event
                    Int32 ProgressCurrent = (this.step[this.currentStep] * progressThisStep / 100) + this.progressPreviousSteps;

                    // Only increases are reported. Example: a step with share 60, after steps
                    // totalling 40, reported at 50 gives 60 * 50 / 100 + 40 = 70.
                    if (ProgressCurrent > currentProgressPercent)
                    {
                        currentProgressPercent = ProgressCurrent;
                        this.ProgressPercent(this, new EventArgs<Int32>(this.currentProgressPercent));
                    }
                }
            }
            catch { /*Do nothing */ }
        }

        private void timer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            Int64 time = Environment.TickCount - this.stepStartTime;

            if (this.currentStep == -1)
            {
                return;
            }

            try
            {
                if (this.stepTime[this.currentStep] > 0)
                {
                    Int64 currentStepProgress;
                    // Example: a share of 40 with 10 s expected gives 40 * 5000 / 10000 = 20 after
                    // 5000 ms, and past 10000 ms it holds at 40 until NextStep.
                    if (time <= this.stepTime[this.currentStep])
                    {
                        currentStepProgress = this.step[this.currentStep] * time / stepTime[this.currentStep];
                    }
                    else
                    {
                        currentStepProgress = this.step[this.currentStep];
                    }
                    if (this.currentProgressPercent != currentStepProgress + this.progressPreviousSteps)
                    {
                        currentProgressPercent = (Int32)currentStepProgress + progressPreviousSteps;
                        this.ProgressPercent(this, new EventArgs<Int32>(this.currentProgressPercent));
                    }
                }
            }
            catch
            {
                /*Do nothing*/
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.timer.Stop();
            this.timer.Dispose();           
        }

        #endregion
    }
}
