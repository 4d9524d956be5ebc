using System;
using System.ComponentModel;
using System.Windows.Forms;
using Norrano.StressTest.Processor;
using Norrano.StressTest.SettingRecords;

namespace AutoTune
{
    /// <summary>
    /// The auto-tuning window: shows the processor setting record (ratio, run and voltage-reset
    /// flags) and runs the processor stress test when it opens. A test that runs its time ends the
    /// tuning step (Completed); an overheat resets the record (Reset).
    /// </summary>
    public class AutoTuneForm : Form
    {
        private readonly ProcessorSettingRecord m_settingRecord;
        private readonly ProcessorStressTest m_stressTest;
        private Label m_recordLabel;
        private Label m_testLabel;

        public AutoTuneForm()
        {
            this.InitializeComponent();

            this.m_settingRecord = new ProcessorSettingRecord();
            this.m_stressTest = new ProcessorStressTest();
            this.m_stressTest.TestCompleted += this.StressTest_TestCompleted;
            this.m_stressTest.Overheat += this.StressTest_Overheat;
        }

        private void InitializeComponent()
        {
            this.m_recordLabel = new Label { AutoSize = true, Left = 12, Top = 12 };
            this.m_testLabel = new Label { AutoSize = true, Left = 12, Top = 40 };

            this.Text = "AutoTune";
            this.ClientSize = new System.Drawing.Size(420, 72);
            this.Controls.Add(this.m_recordLabel);
            this.Controls.Add(this.m_testLabel);
            this.Shown += this.AutoTuneForm_Shown;
            this.FormClosing += this.AutoTuneForm_FormClosing;
        }

        private void ShowRecord()
        {
            uint ratio = 0;

            this.m_settingRecord.ReadRatio(out ratio);
            this.m_recordLabel.Text = string.Format("Ratio: {0}   Run: {1}   Voltage reset: {2}",
                ratio, this.m_settingRecord.IsEnableRunFlag(), this.m_settingRecord.IsEnableVoltageResetFlag());
        }

        private void ShowResult(string result)
        {
            double temperature = 0.0, energy = 0.0, vcore = 0.0;

            this.m_stressTest.FindMaximumValue(out temperature, out energy, out vcore);
            this.m_testLabel.Text = string.Format("Stress test {0}: maximum package temperature {1} °C", result, temperature);
            this.ShowRecord();
        }

        private void AutoTuneForm_Shown(object sender, EventArgs e)
        {
            this.ShowRecord();
            this.m_testLabel.Text = "Stress test running ...";
            this.m_stressTest.RunWorkerAsync();
        }

        private void AutoTuneForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.m_stressTest.IsBusy)
            {
                this.m_stressTest.CancelAsync();
            }
        }

        private void StressTest_TestCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A test stopped by closing the window, or one that failed, ends nothing.
            if (e.Cancelled || e.Error != null || this.IsDisposed)
            {
                return;
            }

            this.m_settingRecord.Completed();
            this.ShowResult("completed");
        }

        private void StressTest_Overheat(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            this.m_settingRecord.Reset();
            this.ShowResult("overheat");
        }
    }
}
