/*
 * Drives a tick for an object's components in three passes, PreUpdate, Update and PosUpdate; each
 * pass calls the matching hook on every enabled component in list order with the current speed
 * rate. Init and Start both set the enabled flag and Stop clears it; the passes themselves do not
 * read it. An exception from a component is logged, reported through OnExceptionHappened, and
 * rethrown, so later components in that pass are skipped.
 */
using System;
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Events;

namespace RalvoRo.ChemistryEngine.Core
{
    internal class Reactor : EngineObject
    {
        public event EventHandler<ChemistryExceptionEventArgs> OnExceptionHappened;

        private bool enabled = false;
        /// <summary>
        /// Passed unchanged to each component hook; defaults to 1.0, and the setter applies no
        /// bounds.
        /// </summary>
        private double speedRate = 1.0;

        public double SpeedRate
        {
            get => speedRate;
            set => speedRate = value;
        }

        public bool Enabled => enabled;

        public void Init()
        {
            enabled = true;
        }

        public void Start()
        {
            enabled = true;
        }

        public void Stop()
        {
            enabled = false;
        }

        public void PreUpdate()
        {
            // Reads the count on each iteration, so a component added during the pass also runs in
            // it.
            for (int i = 0; i < this.components.Count; i++)
            {
                if (components[i].Enabled)
                {
                    try
                    {
                        components[i].PreUpdate(this.SpeedRate);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        // Rethrowing with throw keeps the original stack trace.
                        throw;
                    }
                }
            }
        }

        public void Update()
        {
            for (int i = 0; i < this.components.Count; i++)
            {
                if (components[i].Enabled)
                {
                    try
                    {
                        components[i].Update(this.SpeedRate);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        throw;
                    }
                }
            }
        }

        public void PosUpdate()
        {
            for (int i = 0; i < this.components.Count; i++)
            {
                if (components[i].Enabled)
                {
                    try
                    {
                        components[i].PostUpdate(this.SpeedRate);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        throw;
                    }
                }
            }
        }

        private void LogException(Exception ex)
        {
            // Logging comes first, so it happens even if a handler throws.
            Logger.LogError("------------------------ Reactor update exception: {0}\n{1}", ex.Message, ex.StackTrace);

            // Event Invoke
            if (this.OnExceptionHappened != null)
            {
                var exArgs = new ChemistryExceptionEventArgs()
                {
                    message = ex.Message,
                };
                this.OnExceptionHappened(this, exArgs);
            }
        }
    }
}
