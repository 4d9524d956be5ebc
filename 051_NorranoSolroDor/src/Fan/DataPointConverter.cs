/*
 * Scans lists of OxyPlot points for whole-list facts along X or Y: whether every value on an axis
 * is zero, the index of the largest or smallest value, and the index of the smallest positive Y.
 * The second Find4MinYValue starts from that smallest positive Y and walks back toward the start
 * to find where the values first drop by more than a given step. All methods are static and keep
 * no state. Returned indexes refer to positions in the list passed in.
 */
namespace Norrano.SolroDor.Fan
{
    using System.Collections.Generic;
    using System.Linq;

    using DataPoint = OxyPlot.DataPoint;

    public class DataPointConverter
    {

        #region METHODS

        /// <summary>
        /// A null or empty list counts as all zero. bXAxis picks X or Y, and the first nonzero
        /// value on that axis ends the scan with false.
        /// </summary>
        public static bool IsAllZero(List<DataPoint> sourceDataPoints, bool bXAxis)
        {

            bool retValue = true;

            if (sourceDataPoints == null)
            {

                return retValue;

            }

            if (sourceDataPoints.Count == 0)
            {

                return retValue;

            }

            for (int index = 0; index < sourceDataPoints.Count; index++)
            {

                if (bXAxis)
                {

                    if (sourceDataPoints[index].X == 0)
                    {
                        continue;
                    }

                }

                if (!bXAxis)
                {

                    if (sourceDataPoints[index].Y == 0)
                    {
                        continue;
                    }

                }

                retValue = false;

                break;

            }


            return retValue;

        }

        /// <summary>
        /// The list must not be null, since Count is read before any other check. Aggregate keeps
        /// the later element on a tie, so with Y values 4, 7, 7 the Y search returns index 2, the
        /// last of the equal maxima.
        /// </summary>
        public static int FindMax(List<DataPoint> sourceDataPoints, bool bXAxis)
        {

            int retValue = -1;

            if (sourceDataPoints.Count == 0)
            {

                return retValue;

            }

            if (bXAxis)
            {


                retValue = sourceDataPoints.Any() ?

                      sourceDataPoints.Select((value, index) => new { Value = value, Index = index })
               .Aggregate((a, b) => (a.Value.X > b.Value.X) ? a : b)
               .Index

             : -1;




                return retValue;

            }
            else
            {

                retValue = sourceDataPoints.Any() ?

                     sourceDataPoints.Select((value, index) => new { Value = value, Index = index })
              .Aggregate((a, b) => (a.Value.Y > b.Value.Y) ? a : b)
              .Index

            : -1;




                return retValue;

            }





        }

        /// <summary>
        /// Mirrors FindMax with &lt; in place of &gt;, so ties again go to the last index: Y values
        /// 3, 1, 1 give 2.
        /// </summary>
        public static int FindMin(List<DataPoint> sourceDataPoints, bool bXAxis)
        {

            int retValue = -1;

            if (sourceDataPoints.Count == 0)
            {

                return retValue;

            }

            if (bXAxis)
            {


                retValue = sourceDataPoints.Any() ?

                      sourceDataPoints.Select((value, index) => new { Value = value, Index = index })
               .Aggregate((a, b) => (a.Value.X < b.Value.X) ? a : b)
               .Index

             : -1;




                return retValue;

            }
            else
            {

                retValue = sourceDataPoints.Any() ?

                     sourceDataPoints.Select((value, index) => new { Value = value, Index = index })
              .Aggregate((a, b) => (a.Value.Y < b.Value.Y) ? a : b)
              .Index

            : -1;




                return retValue;

            }





        }

        /// <summary>
        /// Zero and negative Ys are ignored, and -1 comes back for an empty list or one with no
        /// positive Y. IndexOf gives the first position holding the minimum, so Y = 5, 0, 2, 2, -1
        /// returns 2.
        /// </summary>
        public static int Find4MinYValue(List<DataPoint> sourceDataPoints)
        {

            int retValue = -1;
            double workLoad = 0;
            List<double> listValue = null;

            if (sourceDataPoints.Count == 0)
            {

                return retValue;

            }

            listValue = new List<double>();

            foreach (DataPoint item in sourceDataPoints)
            {

                listValue.Add(item.Y);

            }

            if (listValue.Count == 0)
            {
                return retValue;
            }

            if (!listValue.Any(value => value > 0))
            {
                return retValue;
            }

            workLoad = listValue.Where(value => value > 0).Min();

            retValue = listValue.IndexOf(workLoad);










            return retValue;

        }

        /// <summary>
        /// Starts from the smallest positive Y at x1 and steps back one point at a time. It returns
        /// the first index whose left neighbour is higher by more than newDifferenceValue. Example:
        /// Y = 9, 8, 4, 3, 2 with a difference of 2 starts at index 4, sees drops of 1 and 1, then
        /// a drop of 4 at index 2, and returns 2. If no step qualifies, or x1 is 0, the result is
        /// 0. A result of -1 means there was no positive Y or an exception occurred.
        /// </summary>
        public static int Find4MinYValue(List<DataPoint> sourceDataPoints, int newDefaultWorkload, double newDifferenceValue)
        {

            int retValue = -1;
            int x1 = 0;
            int x2 = 0;
            int x3 = 0;


            if (sourceDataPoints.Count == 0)
            {

                return retValue;

            }


            try
            {

                x1 = Find4MinYValue(sourceDataPoints);

                if (x1 == -1)
                {

                    return retValue;

                }

                for (int index = x1; index > 0; index--)
                {

                    x3 = 0;

                    x3 = index - 1;

                    if (index < 0)
                    {
                        break;
                    }

                    if ((sourceDataPoints[x3].Y - sourceDataPoints[index].Y) > newDifferenceValue)
                    {

                        x2 = index;

                        break;

                    }


                }

                retValue = x2;



            }
            catch
            {
                retValue = -1;
            }




            return retValue;

        }









        #endregion

    }
}
