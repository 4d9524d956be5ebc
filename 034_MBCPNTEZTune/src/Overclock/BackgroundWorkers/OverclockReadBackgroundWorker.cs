/*
 * Reads tuning configuration data on a background thread. The caller passes an
 * IOverclockingAdvanced object to RunWorkerAsync, and the filled List<TuningConfigData> comes back
 * as the RunWorkerCompleted result.
 */
using Norrano.VeldeNo.Common;
using Norrano.IC.Engine.Overclock;
using System.Collections.Generic;
using System.ComponentModel;

namespace MB.CPNT.EZTune.Overclock.BackgroundWorkers
{
    internal class OverclockReadBackgroundWorker : BackgroundWorker
    {
        public OverclockReadBackgroundWorker()
            : base()
        {
            WorkerReportsProgress = false;

            WorkerSupportsCancellation = false;

            DoWork += OverclockReadBackgroundWorker_DoWork;
        }

        #region
        private void OverclockReadBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var ocData = default(List<TuningConfigData>);

            //Initialize: Result
            e.Result = null;

            //Initialize: result
            var ocObjectInterface = e.Argument as IOverclockingAdvanced;

            // A null or wrongly typed argument throws here, so the completed event carries the
            // error instead of a list.
            if (ocObjectInterface == null)
                throw new System.ArgumentNullException();

            ocData = new List<TuningConfigData>();

            ocObjectInterface.Get(ref ocData);

            e.Result = ocData;
        }

        #endregion
    }
}
