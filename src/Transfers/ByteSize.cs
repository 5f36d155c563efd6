/*
 * Wraps a byte count and formats it in 1024-based units with two decimals. PrettySize picks the
 * unit from the count, and ToSize does the division and formatting.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public class ByteSize
    {
        public enum ByteSizeUnit
        {
            B, KB, MB, GB, TB, PB, EB, ZB, YB
        }

        public ByteSize(long bytes)
        {
            Bytes = bytes;
        }

        public long Bytes;
        public string AsBytes => ToSize(ByteSizeUnit.B);
        public string AsKiloBytes => ToSize(ByteSizeUnit.KB);
        public string AsMegaBytes => ToSize(ByteSizeUnit.MB);
        public string AsGigaBytes => ToSize(ByteSizeUnit.GB);
        public string AsTeraBytes => ToSize(ByteSizeUnit.TB);
        public string AsPetaBytes => ToSize(ByteSizeUnit.PB);
        public string AsExaBytes => ToSize(ByteSizeUnit.EB);
        public string AsZettaBytes => ToSize(ByteSizeUnit.ZB);
        public string AsYottaBytes => ToSize(ByteSizeUnit.YB);

        public string ToSize(ByteSizeUnit unit)
        {
            // The enum's ordinal is the power of 1024. For example, 1536 bytes as KB is 1536 /
            // 1024 = 1.5, giving "1.50 KB".
            return (Bytes / Math.Pow(1024, (long)unit)).ToString("0.00") + " " + unit;
        }

        public string PrettySize()
        {
            int mag = 0;
            decimal justTheBytePart = Bytes;
            // The loop moves up a unit while the next unit would round to at least 1, so it moves
            // up once a value is past half of the next unit. For example, 600 bytes gives 600 /
            // 1024 = 0.586, which rounds to 1, so the result is "0.59 KB". Zero bytes stays at
            // "0.00 B".
            while (Math.Round(justTheBytePart / 1024) >= 1)
            {
                justTheBytePart = justTheBytePart / 1024;
                mag += 1;
            }
            return ToSize((ByteSizeUnit)mag);
        }
    }
}
