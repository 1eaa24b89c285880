/*
 * Holds shared read-only drawing values: row and column counts and pen thickness.
 */
namespace TelviLix {
    internal static class DrawingConstants {
        public static readonly int Rows = 200;
        public static readonly int Columms = 10;
        public static readonly double PenThickness = 1;
        /// <summary>
        /// Static initializers run in textual order, so PenThickness is already set here: 1 / 2
        /// gives 0.5.
        /// </summary>
        public static readonly double HalfOfPenThickness = PenThickness / 2;
    }
}
