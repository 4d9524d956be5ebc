/*
 * Defines fan chart shapes as bit flags, so Slope | StairStep gives 3, and fan positions numbered
 * 1 to 7 around the case, with Unknown as 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Norrano;
using Norrano.VeldeNo.Common;
using Norrano.SolroDor;

namespace MB.CPNT.EZTune.Fan
{
    [Flags]
    public enum FanChartOptions
    {
        None = 0,
        Slope = 1,
        StairStep = 1 << 1,

        /// <summary>
        /// 僅供顯示使用，不可存入Profile
        /// </summary>
        FixedSpeed = 1 << 2,
    }

    public enum FanPositions
    {
        Unknown = 0,
        Processor = 1,
        Front = 2,
        Rear = 3,
        LeftSide = 4,
        RightSide = 5,
        Top = 6,
        Bottom = 7,
    }
}
