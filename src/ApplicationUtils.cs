using System.Diagnostics.CodeAnalysis;
using UnityEngine;

/// <summary>
/// Reports Android on every device, without asking the runtime.
/// </summary>
public static class ApplicationUtils
{
    /// <summary>
    /// Platform that app runs on.
    /// </summary>
    public static RuntimePlatform platform
    {
        get
        {
            return RuntimePlatform.Android;
        }
    }
}
