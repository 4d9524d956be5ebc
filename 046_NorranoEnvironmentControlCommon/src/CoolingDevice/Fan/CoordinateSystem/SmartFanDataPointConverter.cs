/*
 * Checks for and removes duplicate points in a smart fan curve. IsAnyOverlayTemperature reports
 * whether two points share a temperature (X). CopyDistinct builds a cleaned copy of a curve, while
 * Distinct cleans a curve in place. Both keep the first point equal to a target, drop every later
 * one, and return how many points were dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem
{
    public static class SmartFanDataPointConverter
    {
        /// <summary>
        /// Curves with 0 or 1 points return false. Otherwise X values 30, 40, 30 collapse to 2
        /// distinct values, fewer than 3, so the result is true. Only X is checked, so (30, 20) and
        /// (30, 60) also count as overlapping.
        /// </summary>
        public static bool IsAnyOverlayTemperature(SmartFanDataPointSet sourceValue)
        {
            bool bResult = false;

            List<double> arrTemperatureData = new List<double>();  // Temperature Datas of the target Fan control

            if (sourceValue.DataPoints.Count == 0 || sourceValue.DataPoints.Count == 1)
            {
                bResult = false;
                return bResult;
            }

            foreach (var item in sourceValue.DataPoints)
            {
                arrTemperatureData.Add(item.X);
            }

            // 是否有重覆的温度点？
            List<double> arrDistinctTemperatureData = arrTemperatureData.Distinct().ToList<double>();

            // 数量有差？
            bResult = arrTemperatureData.Count > arrDistinctTemperatureData.Count;

            return bResult;
        }

        /// <summary>
        /// The destination is cleared and takes the source's Mode, DeltaTemperature and FanSpeed
        /// before any point is copied, so even an empty source leaves it overwritten, with result
        /// 0. Points are matched through SmartFanDataPoint.Equals, and kept points are cloned.
        /// Example: source (30,20), (40,50), (30,20), (30,20) with target (30,20) skips indexes 2
        /// and 3, copies 2 points and returns 4 - 2 = 2.
        /// </summary>
        public static int CopyDistinct(SmartFanDataPoint targetDataPoint, SmartFanDataPointSet sourceValue, ref SmartFanDataPointSet destinationValue)
        {
            int result = 0;

            bool bFinded = false;
            int cnt = 0;

            List<int> arrFindedIndexes = new List<int>();

            // 1.清现有資料
            if (destinationValue.DataPoints.Count > 0)
                destinationValue.DataPoints.Clear();

            // 2.设置基本值
            destinationValue.Mode = sourceValue.Mode;
            destinationValue.DeltaTemperature = sourceValue.DeltaTemperature;
            destinationValue.FanSpeed = sourceValue.FanSpeed;


            // 3.比对复制
            // 数量为0者，出
            if (sourceValue.DataPoints.Count == 0)
                return result;

            // 找出所有重覆的
            cnt = sourceValue.DataPoints.Count;
            for (int i = 0; i < cnt; i++)
            {
                if (sourceValue.DataPoints[i].Equals(targetDataPoint))
                {
                    if (!bFinded)
                        bFinded = true;
                    else
                        arrFindedIndexes.Add(i);
                }
            }

            // 通过差异性进行复制
            for (int i = 0; i < cnt; i++)
            {
                if (arrFindedIndexes.Count > 0 && arrFindedIndexes.IndexOf(i) >= 0)
                {
                }
                else
                {
                    destinationValue.DataPoints.Add((SmartFanDataPoint)sourceValue.DataPoints[i].Clone());
                }
            }

            // Return the number of data has been removed.
            if (destinationValue.DataPoints.Count > 0)
                result = cnt - destinationValue.DataPoints.Count;

            return result;

        }



        /// <summary>
        /// Points are matched here by comparing X and Y with ==.
        /// </summary>
        public static int Distinct(SmartFanDataPoint targetDataPoint, ref SmartFanDataPointSet destinationSmartFanControlConfig)
        {
            int result = 0;

            bool bFinded = false;

            List<int> arrFindedIndexes = new List<int>();

            // Find all the same Data Point
            for (int i = 0; i < destinationSmartFanControlConfig.DataPoints.Count; i++)
            {
                if (destinationSmartFanControlConfig.DataPoints[i].X == targetDataPoint.X
                    && destinationSmartFanControlConfig.DataPoints[i].Y == targetDataPoint.Y)
                {
                    if (!bFinded)
                        bFinded = true;
                    else
                        arrFindedIndexes.Add(i);
                }
            }

            // Removed all the same data point.
            // An index greater than any index that exists should be removed after that.
            for (int i = arrFindedIndexes.Count - 1; i >= 0; i--)
            {
                // Indexes were recorded in ascending order, so removing from the last one back
                // keeps each earlier index valid. With duplicates at 2 and 3, removing 3 first
                // leaves index 2 pointing at the right point.
                int currentIndex = arrFindedIndexes[i];

                destinationSmartFanControlConfig.DataPoints.RemoveAt(currentIndex);
                result++;
            }

            // Return the number of data has been removed.
            return result;
        }

    }
}
