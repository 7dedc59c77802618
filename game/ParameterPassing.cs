/*
 * Static key–value bundles for passing data between scenes, one for parameters and one for
 * results. Both are created on the first put and set back to null by the clear methods, so the
 * getters return null, not an empty dictionary, when nothing has been put.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ParameterPassing
{
    private static Dictionary<string,string> parameterBundle;
    private static Dictionary<string,string> resultBundle;

    public static void PutParameter(String key, String value)
    {
        if (parameterBundle == null)
	    {
            parameterBundle = new Dictionary<string,string>();
	    }

        // Putting an existing key overwrites its value instead of throwing, as Add would.
        if (parameterBundle.ContainsKey(key))
        {
            parameterBundle[key] = value;
        }
        else
        {
            parameterBundle.Add(key, value);
        }
    }

    public static void PutResult(String key, String value)
    {
        if (resultBundle == null)
        {
            resultBundle = new Dictionary<string, string>();
        }

        if (resultBundle.ContainsKey(key))
        {
            resultBundle[key] = value;
        }
        else
        {
            resultBundle.Add(key, value);
        }
    }

    public static Dictionary<string,string> GetParameterBundle()
    {
        return parameterBundle;
    }

    public static Dictionary<string, string> GetResultBundle()
    {
        return resultBundle;
    }

    public static void ClearParameters()
    {
        parameterBundle = null;
    }

    public static void ClearResults()
    {
        resultBundle = null;
    }
}
