/*
 * Builds fixed tables that pair integer level ranges with float voltage ranges. Each public method
 * takes a caller-owned list and a voltage range by ref. It empties the list, writes an overall
 * voltage bound whose Step is 0, then appends a fixed series of SoundRangeSet entries in ascending
 * level order, each holding one level range and one voltage range. The methods share no state and
 * rebuild their table from literals on every call, so calling any of them replaces whatever an
 * earlier call left in the list. Generate30to90 has no table of its own and forwards to
 * Generate30to90Min240mVLargeScaleBelow70.
 */
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Sound
{
    /// <summary>
    /// Has no fields, so every method depends only on its arguments. The tables differ in level
    /// span, in where levels are left uncovered, in step sizes and in the overall voltage bound. In
    /// every set of every table, the number of points on the level grid equals the number of points
    /// on the voltage grid, counted as (Maximum - Minimum) / Step + 1, or one point when Step is 0.
    /// </summary>
    internal static class SoundRangeSetGenerator
    {
        /// <summary>
        /// Appends six sets covering levels 50 to 100 with no level left uncovered, since each set
        /// starts one above the previous set's Maximum (70→71, 75→76, 80→81, 85→86, 95→96).
        /// Voltages rise from 1.10 to 2.20.
        /// </summary>
        public static void Generate50to100(ref List<SoundRangeSet> pNewLevelAndVoltageRanges, ref SoundGenericRange<float> pNewVoltageInRange)
        {
            // These two scratch ranges are refilled before every Add. Minimum, Maximum and Step
            // are each set again for every set, so no value from the previous set carries into the
            // next one.
            SoundGenericRange<int> tLevelRangeTemp = default;
            SoundGenericRange<float> tVoltageRangeTemp = default;

            // A null list ends the call before anything is written, so the caller's voltage bound
            // keeps whatever it held and no exception is raised.
            if (pNewLevelAndVoltageRanges == null)
            {
                return;
            }
            else
            {
                // The caller's list is emptied rather than replaced, so the same list object
                // receives the new table and never mixes old and new sets. The Count test only
                // skips Clear when the list is already empty.
                if (pNewLevelAndVoltageRanges.Count > 0)
                {
                    pNewLevelAndVoltageRanges.Clear();
                }
            }

            tLevelRangeTemp = new SoundGenericRange<int>();
            tVoltageRangeTemp = new SoundGenericRange<float>();

            // The overall bound runs from 1.08, a little below the lowest set voltage of 1.10, up
            // to 2.2, which equals the highest set voltage. Its Step is 0, while every set range
            // in this table has a positive step.
            pNewVoltageInRange.Minimum = 1.08f;
            pNewVoltageInRange.Maximum = 2.2f;
            pNewVoltageInRange.Step = 0;

            // 50..70 by 1 gives 21 levels, and 1.10..1.30 by 0.01 gives (0.20 / 0.01) + 1 = 21
            // voltages, so the two grids have the same number of points.
            tLevelRangeTemp.Minimum = 50;
            tLevelRangeTemp.Maximum = 70;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.1f;
            tVoltageRangeTemp.Maximum = 1.3f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 71..75 gives 5 levels, and 1.32..1.40 by 0.02 gives 5 voltages. For example, the
            // third level, 73, lines up with the third voltage, 1.32 + 2 × 0.02 = 1.36.
            tLevelRangeTemp.Minimum = 71;
            tLevelRangeTemp.Maximum = 75;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.32f;
            tVoltageRangeTemp.Maximum = 1.4f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 76..80 gives 5 levels against 1.44..1.60 by 0.04, also 5 values. The voltage step
            // doubles from the previous set while the level step stays at 1.
            tLevelRangeTemp.Minimum = 76;
            tLevelRangeTemp.Maximum = 80;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.44f;
            tVoltageRangeTemp.Maximum = 1.60f;
            tVoltageRangeTemp.Step = 0.04f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 81..85 gives 5 levels, and 1.62..1.70 by 0.02 gives 5 voltages. The step falls back
            // to 0.02 here.
            tLevelRangeTemp.Minimum = 81;
            tLevelRangeTemp.Maximum = 85;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.62f;
            tVoltageRangeTemp.Maximum = 1.70f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 86..95 gives 10 levels, and 1.74..2.10 by 0.04 gives (0.36 / 0.04) + 1 = 10
            // voltages.
            tLevelRangeTemp.Minimum = 86;
            tLevelRangeTemp.Maximum = 95;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.74f;
            tVoltageRangeTemp.Maximum = 2.10f;
            tVoltageRangeTemp.Step = 0.04f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // This last set ends at level 100 and voltage 2.20, the same value as the overall
            // Maximum set above.
            tLevelRangeTemp.Minimum = 96;
            tLevelRangeTemp.Maximum = 100;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 2.12f;
            tVoltageRangeTemp.Maximum = 2.20f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));
        }

        /// <summary>
        /// Appends seven sets covering levels 40 to 100 with no level left uncovered (50→51, 55→56,
        /// 65→66, 75→76, 85→86, 90→91). Voltages rise from 0.50 to 2.20. Null and non-empty lists
        /// are handled as in the other methods.
        /// </summary>
        public static void Generate40to100(ref List<SoundRangeSet> pNewLevelAndVoltageRanges, ref SoundGenericRange<float> pNewVoltageInRange)
        {
            SoundGenericRange<int> tLevelRangeTemp = default;
            SoundGenericRange<float> tVoltageRangeTemp = default;

            if (pNewLevelAndVoltageRanges == null)
            {
                return;
            }
            else
            {
                if (pNewLevelAndVoltageRanges.Count > 0)
                {
                    pNewLevelAndVoltageRanges.Clear();
                }
            }

            tLevelRangeTemp = new SoundGenericRange<int>();
            tVoltageRangeTemp = new SoundGenericRange<float>();

            // The bound starts at 0.48, just under the first set voltage of 0.50, and ends at
            // 2.20, which equals the last set voltage.
            pNewVoltageInRange.Minimum = 0.48f;
            pNewVoltageInRange.Maximum = 2.20f;
            pNewVoltageInRange.Step = 0;

            // 40..50 by 1 gives 11 levels, and 0.50..0.60 by 0.01 gives 11 voltages.
            tLevelRangeTemp.Minimum = 40;
            tLevelRangeTemp.Maximum = 50;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.50f;
            tVoltageRangeTemp.Maximum = 0.60f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 51..55 gives 5 levels against 0.62..0.70 by 0.02, also 5 values.
            tLevelRangeTemp.Minimum = 51;
            tLevelRangeTemp.Maximum = 55;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.62f;
            tVoltageRangeTemp.Maximum = 0.70f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 56..65 gives 10 levels, and 0.71..0.80 by 0.01 gives 10 voltages. The voltage rises
            // only 0.01 from the previous set's 0.70.
            tLevelRangeTemp.Minimum = 56;
            tLevelRangeTemp.Maximum = 65;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.71f;
            tVoltageRangeTemp.Maximum = 0.80f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 66..75 gives 10 levels, and 0.88..1.60 by 0.08 gives (0.72 / 0.08) + 1 = 10
            // voltages. At 0.08 per level, this is the steepest set in this table.
            tLevelRangeTemp.Minimum = 66;
            tLevelRangeTemp.Maximum = 75;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.88f;
            tVoltageRangeTemp.Maximum = 1.60f;
            tVoltageRangeTemp.Step = 0.08f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 76..85 gives 10 levels, and 1.64..2.00 by 0.04 gives 10 voltages.
            tLevelRangeTemp.Minimum = 76;
            tLevelRangeTemp.Maximum = 85;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.64f;
            tVoltageRangeTemp.Maximum = 2.00f;
            tVoltageRangeTemp.Step = 0.04f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 86..90 gives 5 levels against 2.02..2.10 by 0.02, also 5 values.
            tLevelRangeTemp.Minimum = 86;
            tLevelRangeTemp.Maximum = 90;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 2.02f;
            tVoltageRangeTemp.Maximum = 2.10f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 91..100 by 1 and 2.11..2.20 by 0.01 each give 10 points. The top of 2.20 matches the
            // overall Maximum.
            tLevelRangeTemp.Minimum = 91;
            tLevelRangeTemp.Maximum = 100;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 2.11f;
            tVoltageRangeTemp.Maximum = 2.20f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));
        }

        /// <summary>
        /// Passes both arguments on by ref, so the list contents and the voltage bound come
        /// entirely from Generate30to90Min240mVLargeScaleBelow70, including its early return on a
        /// null list.
        /// </summary>
        public static void Generate30to90(ref List<SoundRangeSet> pNewLevelAndVoltageRanges, ref SoundGenericRange<float> pNewVoltageInRange)
        {
            Generate30to90Min240mVLargeScaleBelow70(ref pNewLevelAndVoltageRanges, ref pNewVoltageInRange);
        }

        /// <summary>
        /// Appends seven sets over levels 30 to 90. Below 50 the level step is 2 or 3, and some
        /// levels (31, 33, 34, 36, 37, 39, 49) fall on no set's grid. From 50 up, the step is 1 and
        /// consecutive sets touch.
        /// </summary>
        public static void Generate30to90Min520mV(ref List<SoundRangeSet> pNewLevelAndVoltageRanges, ref SoundGenericRange<float> pNewVoltageInRange)
        {
            SoundGenericRange<int> tLevelRangeTemp = default;
            SoundGenericRange<float> tVoltageRangeTemp = default;

            if (pNewLevelAndVoltageRanges == null)
            {
                return;
            }
            else
            {
                if (pNewLevelAndVoltageRanges.Count > 0)
                {
                    pNewLevelAndVoltageRanges.Clear();
                }
            }

            tLevelRangeTemp = new SoundGenericRange<int>();
            tVoltageRangeTemp = new SoundGenericRange<float>();

            // The bound runs from 0.47, below the first set voltage of 0.520, up to 2.10, which
            // equals the last set voltage.
            pNewVoltageInRange.Minimum = 0.47f;
            pNewVoltageInRange.Maximum = 2.10f;
            pNewVoltageInRange.Step = 0;

            // Level step 2 gives only 30 and 32, and voltage step 0.005 gives only 0.520 and
            // 0.525, so each grid has two points.
            tLevelRangeTemp.Minimum = 30;
            tLevelRangeTemp.Maximum = 32;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.520f;
            tVoltageRangeTemp.Maximum = 0.525f;
            tVoltageRangeTemp.Step = 0.005f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // Level step 3 gives 35 and 38, matched by 0.530 and 0.535. Levels 36, 37 and 39 are
            // on no grid.
            tLevelRangeTemp.Minimum = 35;
            tLevelRangeTemp.Maximum = 38;
            tLevelRangeTemp.Step = 3;
            tVoltageRangeTemp.Minimum = 0.530f;
            tVoltageRangeTemp.Maximum = 0.535f;
            tVoltageRangeTemp.Step = 0.005f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 40..48 by 2 gives five levels (40, 42, 44, 46, 48), and 0.54..0.58 by 0.01 gives
            // five voltages.
            tLevelRangeTemp.Minimum = 40;
            tLevelRangeTemp.Maximum = 48;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.54f;
            tVoltageRangeTemp.Maximum = 0.58f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 50..60 by 1 gives 11 levels against 0.60..0.70 by 0.01, also 11 values. From here
            // each set begins one level above the previous one's Maximum.
            tLevelRangeTemp.Minimum = 50;
            tLevelRangeTemp.Maximum = 60;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.60f;
            tVoltageRangeTemp.Maximum = 0.70f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 61..70 gives 10 levels, and 0.73..1.00 by 0.03 gives (0.27 / 0.03) + 1 = 10
            // voltages.
            tLevelRangeTemp.Minimum = 61;
            tLevelRangeTemp.Maximum = 70;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.73f;
            tVoltageRangeTemp.Maximum = 1.00f;
            tVoltageRangeTemp.Step = 0.03f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 71..80 gives 10 levels, and 1.10..2.00 by 0.10 gives 10 voltages. At 0.10 per level,
            // this is the largest voltage step in this table.
            tLevelRangeTemp.Minimum = 71;
            tLevelRangeTemp.Maximum = 80;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.10f;
            tVoltageRangeTemp.Maximum = 2.00f;
            tVoltageRangeTemp.Step = 0.10f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 81..90 gives 10 levels against 2.01..2.10 by 0.01, also 10 values. The top matches
            // the overall Maximum of 2.10.
            tLevelRangeTemp.Minimum = 81;
            tLevelRangeTemp.Maximum = 90;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 2.01f;
            tVoltageRangeTemp.Maximum = 2.10f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));
        }

        /// <summary>
        /// Appends twelve sets over levels 30 to 90, ending with a single-point set at level 90.
        /// Below 70 the level grid uses step 2 with uncovered levels between sets (48, 49, 57, 68,
        /// 69). From 70 up, the level step is 1.
        /// </summary>
        public static void Generate30to90Min300mV(ref List<SoundRangeSet> pNewLevelAndVoltageRanges, ref SoundGenericRange<float> pNewVoltageInRange)
        {
            SoundGenericRange<int> tLevelRangeTemp = default;
            SoundGenericRange<float> tVoltageRangeTemp = default;

            if (pNewLevelAndVoltageRanges == null)
            {
                return;
            }
            else
            {
                if (pNewLevelAndVoltageRanges.Count > 0)
                {
                    pNewLevelAndVoltageRanges.Clear();
                }
            }

            tLevelRangeTemp = new SoundGenericRange<int>();
            tVoltageRangeTemp = new SoundGenericRange<float>();

            // The bound runs from 0.3, below the first set voltage of 0.40, up to 1.62, which is
            // the voltage of the final single-point set.
            pNewVoltageInRange.Minimum = 0.3f;
            pNewVoltageInRange.Maximum = 1.62f;
            pNewVoltageInRange.Step = 0;

            // 30..40 by 2 gives six even levels, and 0.40..0.45 by 0.01 gives six voltages.
            tLevelRangeTemp.Minimum = 30;
            tLevelRangeTemp.Maximum = 40;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.40f;
            tVoltageRangeTemp.Maximum = 0.45f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 41..47 by 2 switches to odd levels (41, 43, 45, 47), matched by four voltages from
            // 0.46 to 0.49.
            tLevelRangeTemp.Minimum = 41;
            tLevelRangeTemp.Maximum = 47;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.46f;
            tVoltageRangeTemp.Maximum = 0.49f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 50..56 by 2 gives four levels, and 0.50..0.56 by 0.02 gives four voltages. Levels 48
            // and 49 lie between this set and the previous one.
            tLevelRangeTemp.Minimum = 50;
            tLevelRangeTemp.Maximum = 56;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.50f;
            tVoltageRangeTemp.Maximum = 0.56f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 58 and 60 pair with 0.57 and 0.58. Level 57 falls in the gap after 56.
            tLevelRangeTemp.Minimum = 58;
            tLevelRangeTemp.Maximum = 60;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.57f;
            tVoltageRangeTemp.Maximum = 0.58f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 61, 63, 65 and 67 pair with 0.59 to 0.62 by 0.01. Levels 68 and 69 belong to no set.
            tLevelRangeTemp.Minimum = 61;
            tLevelRangeTemp.Maximum = 67;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.59f;
            tVoltageRangeTemp.Maximum = 0.62f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // The level step becomes 1 from here: 70..72 gives three levels, and 0.63..0.67 by
            // 0.02 gives three voltages.
            tLevelRangeTemp.Minimum = 70;
            tLevelRangeTemp.Maximum = 72;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.63f;
            tVoltageRangeTemp.Maximum = 0.67f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 73..75 gives three levels against 0.70..0.76 by 0.03, also three values.
            tLevelRangeTemp.Minimum = 73;
            tLevelRangeTemp.Maximum = 75;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.70f;
            tVoltageRangeTemp.Maximum = 0.76f;
            tVoltageRangeTemp.Step = 0.03f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // Two levels, 76 and 77, pair with 0.82 and 0.88. A voltage step of 0.06 spans the
            // whole set in one move.
            tLevelRangeTemp.Minimum = 76;
            tLevelRangeTemp.Maximum = 77;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.82f;
            tVoltageRangeTemp.Maximum = 0.88f;
            tVoltageRangeTemp.Step = 0.06f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 78..80 gives three levels, and 0.94..1.06 by 0.06 gives three voltages.
            tLevelRangeTemp.Minimum = 78;
            tLevelRangeTemp.Maximum = 80;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.94f;
            tVoltageRangeTemp.Maximum = 1.06f;
            tVoltageRangeTemp.Step = 0.06f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 81..85 gives five levels, and 1.10..1.26 by 0.04 gives five voltages.
            tLevelRangeTemp.Minimum = 81;
            tLevelRangeTemp.Maximum = 85;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.10f;
            tVoltageRangeTemp.Maximum = 1.26f;
            tVoltageRangeTemp.Step = 0.04f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 86..89 gives four levels, and 1.33..1.54 by 0.07 gives (0.21 / 0.07) + 1 = 4
            // voltages.
            tLevelRangeTemp.Minimum = 86;
            tLevelRangeTemp.Maximum = 89;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.33f;
            tVoltageRangeTemp.Maximum = 1.54f;
            tVoltageRangeTemp.Step = 0.07f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // Minimum equals Maximum and Step is 0 in both ranges, so this set holds exactly one
            // point: level 90 with voltage 1.62.
            tLevelRangeTemp.Minimum = 90;
            tLevelRangeTemp.Maximum = 90;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 1.62f;
            tVoltageRangeTemp.Maximum = 1.62f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));
        }

        /// <summary>
        /// Appends eleven sets over levels 30 to 90. The first two sets use the same level grids as
        /// Generate30to90Min300mV but with voltages 0.03 higher. It ends with the range 88..90
        /// rather than a single point.
        /// </summary>
        public static void Generate30to90Min300mV2(ref List<SoundRangeSet> pNewLevelAndVoltageRanges, ref SoundGenericRange<float> pNewVoltageInRange)
        {
            SoundGenericRange<int> tLevelRangeTemp = default;
            SoundGenericRange<float> tVoltageRangeTemp = default;

            if (pNewLevelAndVoltageRanges == null)
            {
                return;
            }
            else
            {
                if (pNewLevelAndVoltageRanges.Count > 0)
                {
                    pNewLevelAndVoltageRanges.Clear();
                }
            }

            tLevelRangeTemp = new SoundGenericRange<int>();
            tVoltageRangeTemp = new SoundGenericRange<float>();

            // The bound runs from 0.300, below the first set voltage of 0.43, up to 1.750, which
            // equals the last set voltage.
            pNewVoltageInRange.Minimum = 0.300f;
            pNewVoltageInRange.Maximum = 1.750f;
            pNewVoltageInRange.Step = 0;

            // 30..40 by 2 gives six levels, and 0.43..0.48 by 0.01 gives six voltages.
            tLevelRangeTemp.Minimum = 30;
            tLevelRangeTemp.Maximum = 40;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.43f;
            tVoltageRangeTemp.Maximum = 0.48f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 41..47 by 2 gives four odd levels, and 0.49..0.52 gives four voltages.
            tLevelRangeTemp.Minimum = 41;
            tLevelRangeTemp.Maximum = 47;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.49f;
            tVoltageRangeTemp.Maximum = 0.52f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 50..60 by 2 gives six levels (50 to 60), and 0.53..0.58 by 0.01 gives six voltages.
            // Levels 48 and 49 fall between sets.
            tLevelRangeTemp.Minimum = 50;
            tLevelRangeTemp.Maximum = 60;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.53f;
            tVoltageRangeTemp.Maximum = 0.58f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // Only 61 and 63 lie on this grid, paired with 0.59 and 0.60. Levels 62 and 64 are on
            // no grid.
            tLevelRangeTemp.Minimum = 61;
            tLevelRangeTemp.Maximum = 63;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.59f;
            tVoltageRangeTemp.Maximum = 0.60f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 65 and 67 pair with 0.65 and 0.70, a 0.05 voltage step over a 2-level step.
            tLevelRangeTemp.Minimum = 65;
            tLevelRangeTemp.Maximum = 67;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.65f;
            tVoltageRangeTemp.Maximum = 0.70f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // The level step becomes 1 from here: 70..74 gives five levels, and 0.75..0.95 by 0.05
            // gives five voltages. Levels 68 and 69 are uncovered.
            tLevelRangeTemp.Minimum = 70;
            tLevelRangeTemp.Maximum = 74;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.75f;
            tVoltageRangeTemp.Maximum = 0.95f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 75..77 gives three levels against 0.99..1.07 by 0.04, also three values.
            tLevelRangeTemp.Minimum = 75;
            tLevelRangeTemp.Maximum = 77;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.99f;
            tVoltageRangeTemp.Maximum = 1.07f;
            tVoltageRangeTemp.Step = 0.04f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 78..80 gives three levels, and 1.16..1.34 by 0.09 gives (0.18 / 0.09) + 1 = 3
            // voltages.
            tLevelRangeTemp.Minimum = 78;
            tLevelRangeTemp.Maximum = 80;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.16f;
            tVoltageRangeTemp.Maximum = 1.34f;
            tVoltageRangeTemp.Step = 0.09f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 81..85 gives five levels, and 1.39..1.59 by 0.05 gives five voltages.
            tLevelRangeTemp.Minimum = 81;
            tLevelRangeTemp.Maximum = 85;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.39f;
            tVoltageRangeTemp.Maximum = 1.59f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 86 and 87 pair with 1.62 and 1.65.
            tLevelRangeTemp.Minimum = 86;
            tLevelRangeTemp.Maximum = 87;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.62f;
            tVoltageRangeTemp.Maximum = 1.65f;
            tVoltageRangeTemp.Step = 0.03f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 88..90 gives three levels, and 1.67..1.75 by 0.04 gives three voltages. The top of
            // 1.75 matches the overall Maximum.
            tLevelRangeTemp.Minimum = 88;
            tLevelRangeTemp.Maximum = 90;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.67f;
            tVoltageRangeTemp.Maximum = 1.75f;
            tVoltageRangeTemp.Step = 0.04f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp 
                                                                , tVoltageRangeTemp));
        }

        /// <summary>
        /// Appends sixteen sets over levels 30 to 90, ending with a single-point set at 90. Below
        /// 70 the grids mostly use level step 2 and leave levels such as 35, 39, 42, 48, 49, 53,
        /// 59, 62, 68 and 69 uncovered. From 70 up, the level step is 1.
        /// </summary>
        public static void Generate30to90Min240mV(ref List<SoundRangeSet> pNewLevelAndVoltageRanges, ref SoundGenericRange<float> pNewVoltageInRange)
        {
            SoundGenericRange<int> tLevelRangeTemp = default;
            SoundGenericRange<float> tVoltageRangeTemp = default;

            if (pNewLevelAndVoltageRanges == null)
            {
                return;
            }
            else
            {
                if (pNewLevelAndVoltageRanges.Count > 0)
                {
                    pNewLevelAndVoltageRanges.Clear();
                }
            }

            tLevelRangeTemp = new SoundGenericRange<int>();
            tVoltageRangeTemp = new SoundGenericRange<float>();

            // The bound runs from 0.10, well below the first set voltage of 0.24, up to 1.73,
            // which is the voltage of the final single-point set.
            pNewVoltageInRange.Minimum = 0.10f;
            pNewVoltageInRange.Maximum = 1.73f;
            pNewVoltageInRange.Step = 0;

            // 30, 32 and 34 pair with 0.24, 0.26 and 0.28.
            tLevelRangeTemp.Minimum = 30;
            tLevelRangeTemp.Maximum = 34;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.24f;
            tVoltageRangeTemp.Maximum = 0.28f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 36 and 38 pair with 0.29 and 0.30. Level 35 falls between this set and the previous
            // one.
            tLevelRangeTemp.Minimum = 36;
            tLevelRangeTemp.Maximum = 38;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.29f;
            tVoltageRangeTemp.Maximum = 0.30f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 40 and 41 pair with 0.32 and 0.33, using a level step of 1 in the middle of the
            // step-2 region. Level 42 is left uncovered.
            tLevelRangeTemp.Minimum = 40;
            tLevelRangeTemp.Maximum = 41;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.32f;
            tVoltageRangeTemp.Maximum = 0.33f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 43, 45 and 47 pair with 0.34, 0.35 and 0.36.
            tLevelRangeTemp.Minimum = 43;
            tLevelRangeTemp.Maximum = 47;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.34f;
            tVoltageRangeTemp.Maximum = 0.36f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 50 and 52 pair with 0.38 and 0.40.
            tLevelRangeTemp.Minimum = 50;
            tLevelRangeTemp.Maximum = 52;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.38f;
            tVoltageRangeTemp.Maximum = 0.40f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 54, 56 and 58 pair with 0.41, 0.42 and 0.43.
            tLevelRangeTemp.Minimum = 54;
            tLevelRangeTemp.Maximum = 58;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.41f;
            tVoltageRangeTemp.Maximum = 0.43f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 60 and 61 pair with 0.46 and 0.49, a 0.03 step.
            tLevelRangeTemp.Minimum = 60;
            tLevelRangeTemp.Maximum = 61;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.46f;
            tVoltageRangeTemp.Maximum = 0.49f;
            tVoltageRangeTemp.Step = 0.03f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 63, 65 and 67 pair with 0.51, 0.53 and 0.55.
            tLevelRangeTemp.Minimum = 63;
            tLevelRangeTemp.Maximum = 67;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.51f;
            tVoltageRangeTemp.Maximum = 0.55f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 70..73 gives four levels, and 0.61..0.79 by 0.06 gives (0.18 / 0.06) + 1 = 4
            // voltages. From here each set starts one level after the previous one.
            tLevelRangeTemp.Minimum = 70;
            tLevelRangeTemp.Maximum = 73;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.61f;
            tVoltageRangeTemp.Maximum = 0.79f;
            tVoltageRangeTemp.Step = 0.06f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 74 and 75 pair with 0.86 and 0.94.
            tLevelRangeTemp.Minimum = 74;
            tLevelRangeTemp.Maximum = 75;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.86f;
            tVoltageRangeTemp.Maximum = 0.94f;
            tVoltageRangeTemp.Step = 0.08f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 76 and 77 pair with 1.04 and 1.14, so a single level step moves the voltage by 0.10.
            tLevelRangeTemp.Minimum = 76;
            tLevelRangeTemp.Maximum = 77;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.04f;
            tVoltageRangeTemp.Maximum = 1.14f;
            tVoltageRangeTemp.Step = 0.10f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 78..82 gives five levels, and 1.23..1.43 by 0.05 gives five voltages.
            tLevelRangeTemp.Minimum = 78;
            tLevelRangeTemp.Maximum = 82;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.23f;
            tVoltageRangeTemp.Maximum = 1.43f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 83 and 84 pair with 1.49 and 1.54.
            tLevelRangeTemp.Minimum = 83;
            tLevelRangeTemp.Maximum = 84;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.49f;
            tVoltageRangeTemp.Maximum = 1.54f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 85 and 86 pair with 1.60 and 1.62.
            tLevelRangeTemp.Minimum = 85;
            tLevelRangeTemp.Maximum = 86;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.60f;
            tVoltageRangeTemp.Maximum = 1.62f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // 87..89 gives three levels, and 1.65..1.71 by 0.03 gives three voltages.
            tLevelRangeTemp.Minimum = 87;
            tLevelRangeTemp.Maximum = 89;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.65f;
            tVoltageRangeTemp.Maximum = 1.71f;
            tVoltageRangeTemp.Step = 0.03f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));

            // Minimum equals Maximum and Step is 0, so this final set is exactly level 90 at 1.73,
            // the overall Maximum.
            tLevelRangeTemp.Minimum = 90;
            tLevelRangeTemp.Maximum = 90;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 1.73f;
            tVoltageRangeTemp.Maximum = 1.73f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp, tVoltageRangeTemp));
        }

        /// <summary>
        /// Appends twenty-one sets over levels 30 to 90. Below 70 there are twelve single-point
        /// sets at scattered levels. From 70 up come eight two-to-five-level ranges and a final
        /// single point at 90. From 74 onward the sets carry the same numbers as
        /// Generate30to90Min240mV, and the overall bound is the same, 0.1 to 1.73.
        /// </summary>
        public static void Generate30to90Min240mVLargeScaleBelow70(ref List<SoundRangeSet> pNewLevelAndVoltageRanges, ref SoundGenericRange<float> pNewVoltageInRange)
        {
            SoundGenericRange<int> tLevelRangeTemp = default;
            SoundGenericRange<float> tVoltageRangeTemp = default;

            if (pNewLevelAndVoltageRanges == null)
            {
                return;
            }
            else
            {
                if (pNewLevelAndVoltageRanges.Count > 0)
                {
                    pNewLevelAndVoltageRanges.Clear();
                }
            }

            tLevelRangeTemp = new SoundGenericRange<int>();
            tVoltageRangeTemp = new SoundGenericRange<float>();

            pNewVoltageInRange.Minimum = 0.1f;
            pNewVoltageInRange.Maximum = 1.73f;
            pNewVoltageInRange.Step = 0;

            // Below 70 every set has Minimum equal to Maximum and Step 0 in both ranges, so each
            // holds one level and one voltage. Here that is 30 with 0.24, and levels between the
            // points, such as 31 and 32, belong to no set.
            tLevelRangeTemp.Minimum = 30;
            tLevelRangeTemp.Maximum = 30;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.24f;
            tVoltageRangeTemp.Maximum = 0.24f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 33 with 0.27.
            tLevelRangeTemp.Minimum = 33;
            tLevelRangeTemp.Maximum = 33;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.27f;
            tVoltageRangeTemp.Maximum = 0.27f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 40 with 0.32. Levels 34 to 39 lie between this point and the
            // previous one.
            tLevelRangeTemp.Minimum = 40;
            tLevelRangeTemp.Maximum = 40;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.32f;
            tVoltageRangeTemp.Maximum = 0.32f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 44 with 0.34.
            tLevelRangeTemp.Minimum = 44;
            tLevelRangeTemp.Maximum = 44;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.34f;
            tVoltageRangeTemp.Maximum = 0.34f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 47 with 0.36.
            tLevelRangeTemp.Minimum = 47;
            tLevelRangeTemp.Maximum = 47;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.36f;
            tVoltageRangeTemp.Maximum = 0.36f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 50 with 0.38.
            tLevelRangeTemp.Minimum = 50;
            tLevelRangeTemp.Maximum = 50;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.38f;
            tVoltageRangeTemp.Maximum = 0.38f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 53 with 0.40.
            tLevelRangeTemp.Minimum = 53;
            tLevelRangeTemp.Maximum = 53;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.40f;
            tVoltageRangeTemp.Maximum = 0.40f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 56 with 0.43.
            tLevelRangeTemp.Minimum = 56;
            tLevelRangeTemp.Maximum = 56;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.43f;
            tVoltageRangeTemp.Maximum = 0.43f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 60 with 0.46.
            tLevelRangeTemp.Minimum = 60;
            tLevelRangeTemp.Maximum = 60;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.46f;
            tVoltageRangeTemp.Maximum = 0.46f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 62 with 0.50.
            tLevelRangeTemp.Minimum = 62;
            tLevelRangeTemp.Maximum = 62;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.50f;
            tVoltageRangeTemp.Maximum = 0.50f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 65 with 0.54.
            tLevelRangeTemp.Minimum = 65;
            tLevelRangeTemp.Maximum = 65;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.54f;
            tVoltageRangeTemp.Maximum = 0.54f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Single point: level 68 with 0.58, the last single point before 70.
            tLevelRangeTemp.Minimum = 68;
            tLevelRangeTemp.Maximum = 68;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 0.58f;
            tVoltageRangeTemp.Maximum = 0.58f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // From 70 on, sets span levels again: 70 and 71 pair with 0.62 and 0.67 by 0.05. In
            // Generate30to90Min240mV, levels 70..73 form one set starting at 0.61, so the two
            // tables differ from 70 to 73.
            tLevelRangeTemp.Minimum = 70;
            tLevelRangeTemp.Maximum = 71;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.62f;
            tVoltageRangeTemp.Maximum = 0.67f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 72 and 73 pair with 0.73 and 0.79.
            tLevelRangeTemp.Minimum = 72;
            tLevelRangeTemp.Maximum = 73;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.73f;
            tVoltageRangeTemp.Maximum = 0.79f;
            tVoltageRangeTemp.Step = 0.06f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // From here to the end, every set has the same levels, voltages and steps as in
            // Generate30to90Min240mV: 74 and 75 pair with 0.86 and 0.94.
            tLevelRangeTemp.Minimum = 74;
            tLevelRangeTemp.Maximum = 75;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.86f;
            tVoltageRangeTemp.Maximum = 0.94f;
            tVoltageRangeTemp.Step = 0.08f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 76 and 77 pair with 1.04 and 1.14.
            tLevelRangeTemp.Minimum = 76;
            tLevelRangeTemp.Maximum = 77;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.04f;
            tVoltageRangeTemp.Maximum = 1.14f;
            tVoltageRangeTemp.Step = 0.1f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 78..82 gives five levels, and 1.23..1.43 by 0.05 gives five voltages.
            tLevelRangeTemp.Minimum = 78;
            tLevelRangeTemp.Maximum = 82;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.23f;
            tVoltageRangeTemp.Maximum = 1.43f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 83 and 84 pair with 1.49 and 1.54.
            tLevelRangeTemp.Minimum = 83;
            tLevelRangeTemp.Maximum = 84;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.49f;
            tVoltageRangeTemp.Maximum = 1.54f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 85 and 86 pair with 1.6 and 1.62.
            tLevelRangeTemp.Minimum = 85;
            tLevelRangeTemp.Maximum = 86;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.6f;
            tVoltageRangeTemp.Maximum = 1.62f;
            tVoltageRangeTemp.Step = 0.02f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 87..89 gives three levels, and 1.65..1.71 by 0.03 gives three voltages.
            tLevelRangeTemp.Minimum = 87;
            tLevelRangeTemp.Maximum = 89;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.65f;
            tVoltageRangeTemp.Maximum = 1.71f;
            tVoltageRangeTemp.Step = 0.03f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Final single point: level 90 at 1.73, which equals the overall Maximum.
            tLevelRangeTemp.Minimum = 90;
            tLevelRangeTemp.Maximum = 90;
            tLevelRangeTemp.Step = 0;
            tVoltageRangeTemp.Minimum = 1.73f;
            tVoltageRangeTemp.Maximum = 1.73f;
            tVoltageRangeTemp.Step = 0;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));
        }

        /// <summary>
        /// Appends ten sets over levels 43 to 90. From the 50..60 set onward the numbers match
        /// Generate30to90Min300mV2. The first set, 43..47, is that method's 41..47 set without
        /// level 41 and voltage 0.49.
        /// </summary>
        public static void Generate43to90(ref List<SoundRangeSet> pNewLevelAndVoltageRanges, ref SoundGenericRange<float> pNewVoltageInRange)
        {
            SoundGenericRange<int> tLevelRangeTemp = default;
            SoundGenericRange<float> tVoltageRangeTemp = default;

            if (pNewLevelAndVoltageRanges == null)
            {
                return;
            }
            else
            {
                if (pNewLevelAndVoltageRanges.Count > 0)
                {
                    pNewLevelAndVoltageRanges.Clear();
                }
            }

            tLevelRangeTemp = new SoundGenericRange<int>();
            tVoltageRangeTemp = new SoundGenericRange<float>();

            // The bound starts at 0.499, just under the first set voltage of 0.50, and ends at
            // 1.75, which equals the last set voltage.
            pNewVoltageInRange.Minimum = 0.499f;
            pNewVoltageInRange.Maximum = 1.75f;
            pNewVoltageInRange.Step = 0;

            // 43, 45 and 47 pair with 0.50, 0.51 and 0.52.
            tLevelRangeTemp.Minimum = 43;
            tLevelRangeTemp.Maximum = 47;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.50f;
            tVoltageRangeTemp.Maximum = 0.52f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 50..60 by 2 gives six levels, and 0.53..0.58 by 0.01 gives six voltages. Levels 48
            // and 49 are uncovered.
            tLevelRangeTemp.Minimum = 50;
            tLevelRangeTemp.Maximum = 60;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.53f;
            tVoltageRangeTemp.Maximum = 0.58f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // Only 61 and 63 lie on this grid, paired with 0.59 and 0.60. Level 64 falls before
            // the next set.
            tLevelRangeTemp.Minimum = 61;
            tLevelRangeTemp.Maximum = 63;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.59f;
            tVoltageRangeTemp.Maximum = 0.60f;
            tVoltageRangeTemp.Step = 0.01f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 65 and 67 pair with 0.65 and 0.70.
            tLevelRangeTemp.Minimum = 65;
            tLevelRangeTemp.Maximum = 67;
            tLevelRangeTemp.Step = 2;
            tVoltageRangeTemp.Minimum = 0.65f;
            tVoltageRangeTemp.Maximum = 0.70f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // The level step becomes 1 from here: 70..74 gives five levels, and 0.75..0.95 by 0.05
            // gives five voltages.
            tLevelRangeTemp.Minimum = 70;
            tLevelRangeTemp.Maximum = 74;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.75f;
            tVoltageRangeTemp.Maximum = 0.95f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 75..77 gives three levels against 0.99..1.07 by 0.04, also three values.
            tLevelRangeTemp.Minimum = 75;
            tLevelRangeTemp.Maximum = 77;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 0.99f;
            tVoltageRangeTemp.Maximum = 1.07f;
            tVoltageRangeTemp.Step = 0.04f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 78..80 gives three levels, and 1.16..1.34 by 0.09 gives (0.18 / 0.09) + 1 = 3
            // voltages.
            tLevelRangeTemp.Minimum = 78;
            tLevelRangeTemp.Maximum = 80;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.16f;
            tVoltageRangeTemp.Maximum = 1.34f;
            tVoltageRangeTemp.Step = 0.09f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 81..85 gives five levels, and 1.39..1.59 by 0.05 gives five voltages.
            tLevelRangeTemp.Minimum = 81;
            tLevelRangeTemp.Maximum = 85;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.39f;
            tVoltageRangeTemp.Maximum = 1.59f;
            tVoltageRangeTemp.Step = 0.05f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 86 and 87 pair with 1.62 and 1.65.
            tLevelRangeTemp.Minimum = 86;
            tLevelRangeTemp.Maximum = 87;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.62f;
            tVoltageRangeTemp.Maximum = 1.65f;
            tVoltageRangeTemp.Step = 0.03f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));

            // 88..90 gives three levels, and 1.67..1.75 by 0.04 gives three voltages. The top of
            // 1.75 matches the overall Maximum.
            tLevelRangeTemp.Minimum = 88;
            tLevelRangeTemp.Maximum = 90;
            tLevelRangeTemp.Step = 1;
            tVoltageRangeTemp.Minimum = 1.67f;
            tVoltageRangeTemp.Maximum = 1.75f;
            tVoltageRangeTemp.Step = 0.04f;
            pNewLevelAndVoltageRanges.Add(new SoundRangeSet(tLevelRangeTemp
                                                                , tVoltageRangeTemp));
        }
    }
}
