using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace LayoutHelper.ReportEvent.Definitions
{
    /// <summary>
    /// Where a print job came from: the client form type and the parameter sets it was started with.
    /// </summary>
    public class General : IGeneral
    {
        private string originatingFormType;
        private SubmittedParameter submittedParams;

        public General(string originatingFormType, SubmittedParameter submittedParams)
        {
            this.originatingFormType = originatingFormType;
            this.submittedParams = submittedParams;
        }

        /// <summary>
        /// True when the job was started again from the preview window.
        /// </summary>
        public bool OriginatingFromPreview { get; set; }

        public string OriginatingFormType
        {
            get { return originatingFormType; }
        }

        public ISubmittedParameters SubmittedParams
        {
            get { return submittedParams; }
        }

        /// <summary>
        /// The parameter sets of a job: a list with one dictionary (key -> SubmittedParamDefinition)
        /// per set, and the set being processed now.
        /// </summary>
        public class SubmittedParameter : ISubmittedParameters
        {
            /// <summary>
            /// One parameter: its segment (row of a matrix, 0 for the header), key, type and value.
            /// </summary>
            public class SubmittedParamDefinition
            {
                public int Segment;
                public string Key;
                public string Type;
                public string Value;

                public SubmittedParamDefinition(int segment, string key, string type, string value)
                {
                    Segment = segment;
                    Key = key;
                    Type = type;
                    Value = value;
                }
            }

            private ArrayList paramList;
            private int currentSetId;

            public SubmittedParameter(ArrayList paramList)
                : this(paramList, 0)
            {
            }

            public SubmittedParameter(ArrayList paramList, int currentSetId)
            {
                this.paramList = paramList ?? new ArrayList();
                this.currentSetId = currentSetId;
            }

            /// <summary>
            /// One row per parameter and set: SetId, Segment, Key, Type, Value.
            /// </summary>
            public DataTable GetSubmittedParameters()
            {
                DataTable table = new DataTable("SubmittedParameters");
                table.Columns.Add("SetId", typeof(int));
                table.Columns.Add("Segment", typeof(int));
                table.Columns.Add("Key", typeof(string));
                table.Columns.Add("Type", typeof(string));
                table.Columns.Add("Value", typeof(string));
                for (int setId = 0; setId < paramList.Count; setId++)
                {
                    foreach (SubmittedParamDefinition def in ((Dictionary<string, SubmittedParamDefinition>)paramList[setId]).Values)
                        table.Rows.Add(setId, def.Segment, def.Key, def.Type, def.Value);
                }
                return table;
            }

            public ArrayList GetSubmittedParametersAsParamList()
            {
                return paramList;
            }

            /// <summary>
            /// The parameters of the current set; empty when the set does not exist.
            /// </summary>
            public ArrayList GetCurrentParametersAsParamList()
            {
                ArrayList current = new ArrayList();
                if (currentSetId >= 0 && currentSetId < paramList.Count)
                    current.AddRange(((Dictionary<string, SubmittedParamDefinition>)paramList[currentSetId]).Values);
                return current;
            }

            /// <summary>
            /// Null when the set or the key does not exist.
            /// </summary>
            public string GetParameterValue(string key, int setId)
            {
                if (setId < 0 || setId >= paramList.Count)
                    return null;
                Dictionary<string, SubmittedParamDefinition> set = (Dictionary<string, SubmittedParamDefinition>)paramList[setId];
                SubmittedParamDefinition def;
                if (!set.TryGetValue(key, out def))
                    return null;
                return def.Value;
            }

            public string GetParameterValue(string key)
            {
                return GetParameterValue(key, currentSetId);
            }

            public bool ParameterExists(string key)
            {
                return GetParameterValue(key) != null;
            }

            public int GetParameterSetCount()
            {
                return paramList.Count;
            }

            public int GetCurrentSetId()
            {
                return currentSetId;
            }
        }
    }
}
