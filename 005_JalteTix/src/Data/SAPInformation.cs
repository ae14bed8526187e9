/*
 * Answers code lookups from a dictionary built on first use, held by a single instance that is
 * also created on first use; GetSAPInformation hands out that shared object and GetMoreInformation
 * formats the result.
 */
using System;
using System.Collections.Generic;

namespace JalteTix.Data
{
    class SAPInformation
    {
        //Singleton of this class
        static SAPInformation sapInformationHolder;

        private Dictionary<String, String> formTypeInfo;

        private SAPInformation()
        {

        }

        public static SAPInformation GetSAPInformation()
        {
            if (sapInformationHolder == null)
            {
                sapInformationHolder = new SAPInformation();
            }
            return sapInformationHolder;
        }

        
        /// <summary>
        /// Fills the dictionary on first call; "134" gives "134: Business Partner", any other key
        /// gives the "No Data found" text, and null throws ArgumentNullException from ContainsKey.
        /// </summary>
        public string GetMoreInformation(string input)
        {
            if (formTypeInfo == null)
            {
                FillFormTypeInfoDictionary();
            }
            if (formTypeInfo.ContainsKey(input))
            {
                return input + ": " + formTypeInfo[input];
            }
            return "No Data found for this input: " + input;
        }

        private void FillFormTypeInfoDictionary()
        {
            formTypeInfo = new Dictionary<String, String>();
            formTypeInfo.Add("134","Business Partner");
            
        }
    }
}
