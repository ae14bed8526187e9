/*
 * Holds an 8-bit QR codeword as an array of 0/1 entries, most significant bit first. The int
 * constructor and implicit conversion split a number into those bits, while ToInt32 and the
 * explicit conversion rebuild the number, so 5 becomes 00000101 and back to 5. Equality, hashing
 * and text output all read the same entries through the indexer.
 */
using System;
using System.Collections;
using System.Text;

namespace GarteTo.Framework.Drawing.QRBarCode {
    internal class Codeword {
        private byte[] bytes = new byte[8];

        /// <summary>
        /// Uses the caller's array as storage, so Length follows its size rather than the default
        /// 8.
        /// </summary>
        internal Codeword(params byte[] bytes) {
            this.bytes = bytes;
        }

        #region Overrides

        /// <summary>
        /// Two codewords are equal only when their lengths match and every entry matches in order.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
             
            if (!(obj is Codeword)) {
                return false;
            }
             
            Codeword codeword = obj as Codeword;
            if (this.Length != codeword.Length) {
                return false;
            }
             
            for (int i = 0; i < this.Length; i++)
            {
                if (this[i] != codeword[i]) {
                    return false;
                }
            }
             
            return true;
        }

        /// <summary>
        /// XORs all entries together, so codewords that are equal by Equals also get the same hash.
        /// </summary>
        public override int  GetHashCode()
        {
            int result = this[0];
            for (int i = 1; i < this.Length; i++) {
                result ^= this[i];
            }
             
            return result;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < this.Length; i++) {
                stringBuilder.Append(this[i]);
            }
             
            return stringBuilder.ToString();
        }
#endregion

        /// <summary>
        /// BitArray lists bits lowest first, and cutting it to 8 keeps only the low byte, so 300 is
        /// stored as 44. Reading index 7 - i puts the highest bit at entry 0.
        /// </summary>
        internal Codeword(int numerator) {
            BitArray bitArray = new BitArray(new int[] { numerator });
            bitArray.Length = 8;
            for (int i = 0; i < bitArray.Length; i++) {
                this[i] = (bitArray.Get(bitArray.Length - 1 - i)) ? (byte)1 : (byte)0;
            }
        }

        /// <summary>
        /// Adds 2^(Length - i - 1) for each nonzero entry; for 00000101 this gives 4 + 1 = 5.
        /// </summary>
        internal int ToInt32() {
            int returnValue = 0;
            for (int i = 0; i < this.Length; i++) {
                if (this[i] != 0) {
                    returnValue += (int) Math.Pow( 2, this.Length - i - 1);
                }
            }
            
            return returnValue;
        }

        /// <summary>
        /// Неявное преобразование <see cref="int"/> в <see cref="Codeword"/>.
        /// </summary>
        public static implicit operator Codeword(int numerator) {
            return new Codeword(numerator);
        }

        /// <summary>
        /// Явное преобразование <see cref="Codeword"/> в <see cref="int"/>.
        /// </summary>
        public static explicit operator int(Codeword codeword) {
            return codeword.ToInt32();
        }

        public byte this[int index] {
            get {
                return bytes[index];
            }
            set {
                bytes[index] = value;
            }
        }

        public int Length {
            get {
                return bytes.Length;
            }
        }
    }
}
