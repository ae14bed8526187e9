/*
 * Builds exponent and logarithm tables for an 8-bit Galois field once, in the static constructor,
 * then serves lookups from them. alphaTo maps a power to its field element, and indexOf maps an
 * element back to its power.
 */
namespace GarteTo.Framework.Drawing.QRBarCode
{
    internal class GFTables
    {
        private static int[] alphaTo = new int[256];
        private static int[] indexOf = new int[256];

        static GFTables()
        {
            int num = 8;
            // These are the coefficients of x^0..x^8 of x^8+x^4+x^3+x^2+1. Adding up the set low
            // bits gives alphaTo[8] = 1+4+8+16 = 29.
            int[] numArray = new int[] { 1, 0, 1, 1, 1, 0, 0, 0, 1 };
            int num2 = 1;
            int num3 = 0xff;
            alphaTo[num] = 0;
            for (int i = 0; i < num; i++)
            {
                alphaTo[i] = num2;
                indexOf[alphaTo[i]] = i;
                if (numArray[i] != 0)
                {
                    alphaTo[num] ^= num2;
                }
                num2 = num2 << 1;
            }
            indexOf[alphaTo[num]] = num;
            // num2 is now 128, the top bit. A previous element with that bit set would overflow on
            // the shift, so the bit is dropped and 29 is XORed in instead.
            num2 = num2 >> 1;
            for (int i = num + 1; i < num3; i++)
            {
                if (alphaTo[i - 1] >= num2)
                {
                    alphaTo[i] = alphaTo[num] ^ ((alphaTo[i - 1] ^ num2) << 1);
                }
                else
                {
                    alphaTo[i] = alphaTo[i - 1] << 1;
                }
                indexOf[alphaTo[i]] = i;
            }
            // Zero has no logarithm, so it maps to -1.
            indexOf[0] = -1;
        }

        internal static int GetAlphaTo(int pow)
        {
            // Accepts only 0 through 255 and throws for anything else.
            if ((pow < 0) || (pow > 0xff))
            {
                throw ExceptionBuilder.GetGFCharactericticException();
            }
            return alphaTo[pow];
        }

        internal static int GetIndexOF(int pow)
        {
            // The same 0 to 255 range check guards the logarithm lookup.
            if ((pow < 0) || (pow > 0xff))
            {
                throw ExceptionBuilder.GetGFCharactericticException();
            }
            return indexOf[pow];
        }
    }
}
