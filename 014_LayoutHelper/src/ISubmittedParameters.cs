/*
 * Query contract over submitted parameter sets: table and list views, value lookup by key with or
 * without a set id, existence check, set count and current set id.
 */
using System;
using System.Collections;
using System.Data;

namespace LayoutHelper
{
    public interface ISubmittedParameters
    {
        DataTable GetSubmittedParameters();
        ArrayList GetSubmittedParametersAsParamList();
        ArrayList GetCurrentParametersAsParamList();
        String GetParameterValue(string key, int setId);
        String GetParameterValue(string key);
        Boolean ParameterExists(string key);
        int GetParameterSetCount();
        int GetCurrentSetId();
    }
}
