/*
 * Reads a Y value off a line of OxyPlot points at a given X, and copies point lists into OxyPlot
 * series. Both lookups walk adjacent pairs from left to right and stop at the first pair that
 * matches or brackets the X, so they expect points sorted by ascending X. One interpolates through
 * TwoDistinctPoints, and the other holds the left point's Y like a stair step. Both Copy overloads
 * make a destination series mirror a source list, reusing its point slots when the counts match.
 */
namespace Norrano.SolroDor.Fan
{
    using System.Collections.Generic;

    using LineSeries = OxyPlot.Series.LineSeries;
    using StairStepSeries = OxyPlot.Series.StairStepSeries;
    using DataPoint = OxyPlot.DataPoint;
    using TwoDistinctPoints = Norrano.Maths.TwoDistinctPoints;


    public static class CoordinateGeometry
    {

        #region METHODS

        /// <summary>
        /// Returns 0 for a null or empty list, a list with one point, an x1 of zero or less, or an
        /// x1 outside the span of the points. In those cases 0 is returned the same way a real Y of
        /// 0 would be.
        /// </summary>
        public static double CalcY1(List<DataPoint> sourceDataPoints, double x1)
        {

            double retValue = 0;
            int totalSize = 0;
            int offsetIndex = 0;

            if (sourceDataPoints == null)
            {

                return retValue;

            }

            if (sourceDataPoints.Count == 0)
            {

                return retValue;

            }

            if (x1 <= 0)
            {
                return retValue;
            }

            totalSize = sourceDataPoints.Count - 1;

            if (totalSize == 0)
            {
                return retValue;
            }

            // Each pass looks at the pair (index, index+1). An exact X match on either point
            // returns that point's Y. When x1 lies strictly between them, the pair's slope, x1 and
            // the right-hand point are passed to TwoDistinctPoints. If several points share an X,
            // the first pair reached wins.
            for (int index = 0; index < totalSize; index++)
            {

                offsetIndex = index + 1;

                if (x1 == sourceDataPoints[index].X)
                {

                    retValue = sourceDataPoints[index].Y;

                    break;



                }

                if (x1 == sourceDataPoints[offsetIndex].X)
                {

                    retValue = sourceDataPoints[offsetIndex].Y;

                    break;

                }

                if (x1 > sourceDataPoints[index].X)
                {

                    if (x1 < sourceDataPoints[offsetIndex].X)
                    {

                        retValue = TwoDistinctPoints.CalculateY1(
                            TwoDistinctPoints.CalculateSlope(sourceDataPoints[index].X, sourceDataPoints[index].Y,
                            sourceDataPoints[offsetIndex].X, sourceDataPoints[offsetIndex].Y)
                            , x1,
                            sourceDataPoints[offsetIndex].X, sourceDataPoints[offsetIndex].Y);

                        break;




                    }



                }




            }


            return retValue;

        }


        /// <summary>
        /// Same guards and walk as CalcY1, but the result is the Y of the left point of the
        /// matching pair, so a step holds its value until the next X. With points (1,10), (3,20),
        /// (5,30): x1 = 4 brackets the second pair and gives 20, x1 = 3 matches the right point of
        /// the first pair and gives 10, and x1 = 5 gives 20. Only an exact match on the first point
        /// returns that point's own Y.
        /// </summary>
        public static double CalcStairStepY1(List<DataPoint> sourceDataPoints, double x1)
        {

            double retValue = 0;
            int totalSize = 0;
            int offsetIndex = 0;

            if (sourceDataPoints == null)
            {

                return retValue;

            }

            if (sourceDataPoints.Count == 0)
            {

                return retValue;

            }

            if (x1 <= 0)
            {
                return retValue;
            }

            totalSize = sourceDataPoints.Count - 1;

            if (totalSize == 0)
            {
                return retValue;
            }

            for (int index = 0; index < totalSize; index++)
            {

                offsetIndex = index + 1;

                if (x1 == sourceDataPoints[index].X)
                {

                    retValue = sourceDataPoints[index].Y;

                    break;



                }

                if (x1 == sourceDataPoints[offsetIndex].X)
                {

                    retValue = sourceDataPoints[index].Y;

                    break;

                }

                if (x1 > sourceDataPoints[index].X)
                {

                    if (x1 < sourceDataPoints[offsetIndex].X)
                    {

                        retValue = sourceDataPoints[index].Y; //use the previous index's Y

                        break;

                    }

                }

            }


            return retValue;

        }

        /// <summary>
        /// Leaves the destination untouched when the source is null or empty or the destination is
        /// null. When the counts already match, each slot is overwritten in place. Otherwise the
        /// series is cleared and refilled, so afterwards it holds the source's points in the same
        /// order, each rebuilt from its X and Y.
        /// </summary>
        public static void Copy(List<DataPoint> sourceDataPoints, ref LineSeries destinationLineSeries)
        {

            int sourceTotalSize = 0;
            int destinationTotalSize = 0;

            if (sourceDataPoints == null)
            {

                return;

            }

            sourceTotalSize = sourceDataPoints.Count;

            if (sourceTotalSize == 0)
            {

                return;

            }

            if (destinationLineSeries == null)
            {
                return;
            }

            destinationTotalSize = destinationLineSeries.Points.Count;

            // Index assignment cannot change the list's length, hence the clear. Resetting
            // destinationTotalSize sends the code to the append loop.
            if (sourceTotalSize != destinationTotalSize)
            {

                destinationLineSeries.Points.Clear();

                destinationTotalSize = 0;

            }

            if (destinationTotalSize > 0)
            {

                for (int index = 0; index < sourceTotalSize; index++)
                {

                    destinationLineSeries.Points[index] =

                        new DataPoint(sourceDataPoints[index].X, sourceDataPoints[index].Y);


                }

            }
            else
            {

                for (int index = 0; index < sourceTotalSize; index++)
                {

                    destinationLineSeries.Points.Add(new DataPoint(sourceDataPoints[index].X, sourceDataPoints[index].Y));

                }

            }


        }

        /// <summary>
        /// Same steps as the LineSeries overload, applied to the stair-step series' point list.
        /// </summary>
        public static void Copy(List<DataPoint> sourceDataPoints, ref StairStepSeries destinationLineSeries)
        {

            int sourceTotalSize = 0;
            int destinationTotalSize = 0;

            if (sourceDataPoints == null)
            {

                return;

            }

            sourceTotalSize = sourceDataPoints.Count;

            if (sourceTotalSize == 0)
            {

                return;

            }

            if (destinationLineSeries == null)
            {
                return;
            }

            destinationTotalSize = destinationLineSeries.Points.Count;

            if (sourceTotalSize != destinationTotalSize)
            {

                destinationLineSeries.Points.Clear();

                destinationTotalSize = 0;

            }

            if (destinationTotalSize > 0)
            {

                for (int index = 0; index < sourceTotalSize; index++)
                {

                    destinationLineSeries.Points[index] =

                        new DataPoint(sourceDataPoints[index].X, sourceDataPoints[index].Y);


                }

            }
            else
            {

                for (int index = 0; index < sourceTotalSize; index++)
                {

                    destinationLineSeries.Points.Add(new DataPoint(sourceDataPoints[index].X, sourceDataPoints[index].Y));

                }

            }


        }

        #endregion

    }
}
