/*
 * Picks a display color for one data point from fixed palettes chosen by how many points the
 * series has. Get selects one of four private lookup tables from the total count and hands the
 * point's index to it. Each table maps index 0 to the DodgerBlue value and index 1 to the lime
 * value, adds more entries as the table grows, and returns red for any index past its entries. No
 * state is kept, so calls can come in any order.
 */
namespace Norrano.SolroDor.Fan
{
    using Color = System.Windows.Media.Color;
    using Colors = System.Windows.Media.Colors;

    public static class ColorGenerator
    {

        #region METHODS

        /// <summary>
        /// A total of zero gives blue without looking at any table. Counts 5, 6 and 7 have their
        /// own tables, and every other count goes to the eight-point table, including 1 to 4, 8 and
        /// above, and negative counts. Example: Get(6, 3) goes to the six-point table, whose
        /// entries stop at index 2, so it returns red.
        /// </summary>
        public static Color Get(int totalDataPoint, int indexDataPoint)
        {


            Color retValue = Colors.Blue;

            if (totalDataPoint == 0)
            {

                return retValue;

            }


            switch (totalDataPoint)
            {

                case 5:

                    retValue = RetrieveColor4TotalDataPoint5(indexDataPoint);
                    break;


                case 6:

                    retValue = RetrieveColor4TotalDataPoint6(indexDataPoint);
                    break;


                case 7:

                    retValue = RetrieveColor4TotalDataPoint7(indexDataPoint);
                    break;


                default:

                    retValue = RetrieveColor4TotalDataPoint8(indexDataPoint);
                    break;

            }

            return retValue;

        }

        /// <summary>
        /// Only indexes 0 and 1 have their own colors here. In a five-point series, indexes 2
        /// through 4 therefore all come back red, as do negative indexes.
        /// </summary>
        private static Color RetrieveColor4TotalDataPoint5(int offsetIndex)

        {

            Color retValue;
            switch (offsetIndex)
            {

                case 1:

                    retValue = Color.FromArgb(255, 0, 200, 0);  //LIME                
                    break;


                case 0:

                    retValue = Color.FromArgb(255, 0, 110, 255); //DodgerBlue 
                    break;


                default:

                    retValue = Color.FromArgb(255, 255, 0, 0); //RED 
                    break;

            }


            return retValue;

        }

        /// <summary>
        /// Indexes 0 to 2 are listed, and any index of 3 or more, or below 0, falls to red.
        /// </summary>
        private static Color RetrieveColor4TotalDataPoint6(int offsetIndex)
        {
            Color retValue;
            switch (offsetIndex)
            {

                case 1:

                    retValue = Color.FromArgb(255, 0, 200, 0); //LIME                
                    break;


                case 2:

                    retValue = Color.FromArgb(255, 255, 238, 0);  //Yellow              
                    break;


                case 0:

                    retValue = Color.FromArgb(255, 0, 110, 255); //DodgerBlue 
                    break;


                default:

                    retValue = Color.FromArgb(255, 255, 0, 0); //RED 
                    break;

            }


            return retValue;

        }

        /// <summary>
        /// Adds the orange entry at index 3, and from index 4 on the result is red.
        /// </summary>
        private static Color RetrieveColor4TotalDataPoint7(int offsetIndex)
        {

            Color retValue;
            switch (offsetIndex)
            {

                case 1:

                    retValue = Color.FromArgb(255, 0, 200, 0); //LIME                
                    break;


                case 2:

                    retValue = Color.FromArgb(255, 255, 238, 0);  //Yellow               
                    break;


                case 3:

                    retValue = Color.FromArgb(255, 255, 99, 0);   //Orange              
                    break;


                case 0:

                    retValue = Color.FromArgb(255, 0, 110, 255); //DodgerBlue 
                    break;


                default:

                    retValue = Color.FromArgb(255, 255, 0, 0); //RED 
                    break;

            }


            return retValue;

        }

        /// <summary>
        /// Widest table, used by Get for every count other than 0, 5, 6 and 7. Indexes 0 to 4 have
        /// colors, so Get(8, 4) returns the red-orange value and Get(8, 5) returns red.
        /// </summary>
        private static Color RetrieveColor4TotalDataPoint8(int offsetIndex)
        {

            Color retValue;
            switch (offsetIndex)
            {

                case 1:

                    retValue = Color.FromArgb(255, 0, 200, 0); //LIME                
                    break;


                case 2:

                    retValue = Color.FromArgb(255, 255, 238, 0);  //Yellow               
                    break;


                case 3:

                    retValue = Color.FromArgb(255, 255, 99, 0);   //Orange               
                    break;


                case 0:

                    retValue = Color.FromArgb(255, 0, 110, 255); //DodgerBlue 
                    break;


                case 4:

                    retValue = Color.FromArgb(255, 226, 72, 0); //Red-Orange               
                    break;


                default:

                    retValue = Color.FromArgb(255, 255, 0, 0); //RED 
                    break;

            }


            return retValue;

        }

        #endregion

    }

}
