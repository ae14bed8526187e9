/*
 * Holds a keyed, typed string parameter with a sort position s, and orders such parameters
 * ascending by s through the non-generic IComparer.
 */
using System;
using System.Collections.Generic;

namespace rensaFen
{
    public class FormParam
    {
     
        public string paramKey;
        public string paramTyp;
        public string paramVal;


        internal int ToPaneLevel;
        internal int FromPaneLevel;
        public int s;

        public FormParam(int s, string paramKey, string paramTyp, string paramVal)
        {
            this.s = s;
            this.paramKey = paramKey;
            this.paramTyp = paramTyp;
            this.paramVal = paramVal;
         }
    }

    public class paramComparer : System.Collections.IComparer
    {
        public int Compare(System.Object x, System.Object y) 
        {
            if (x is FormParam && y is FormParam) 
            {   
            // Subtracting positions orders ascending: s of 3 against 5 gives -2, so x sorts first.
            return ( (FormParam) x).s - ( (FormParam) y).s;
            }
            // If either argument is not a FormParam, x is always reported as smaller.
            return -1;

        }
    }
}
