/*
 * Ends every running VeldeNo and ThermalConsole process, then runs AutoTuneForm as the main
 * window. The mail slot server and message info objects are static, so they are created once, when
 * Program is first used, and all code can share them.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using MailSlot = dmLib.MailSlot.MailslotServer;


namespace AutoTune
{
    static class Program
    {
        public static MailSlot Mail_server = new MailSlot();
        public static Msg_info_class Msg_info = new Msg_info_class();

        /// <summary>
        /// 해당 응용 프로그램의 주 진입점입니다.
        /// </summary>
        [STAThread]
        static void Main(string[] Arges)
        {
            //==========================================================
            //VeldeNo이 이미 실행중이면, 종료시킨다.
            //==========================================================
            Process[] runningProcesses = Process.GetProcessesByName("VeldeNo");
            // When no process has the name, the array is empty and the loop does nothing.
            foreach (Process process in runningProcesses)
            {
                process.Kill();
            }
            //==========================================================
            //ThermalConsole이 이미 실행중이면, 종료시킨다.
            //==========================================================
            runningProcesses = Process.GetProcessesByName("ThermalConsole");
            foreach (Process process in runningProcesses)
            {
                process.Kill();
            }

            Application.EnableVisualStyles();
            // This call must come before any window is created, so it precedes Application.Run,
            // which blocks until the form closes.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new AutoTuneForm());
        }
    }
}
