/*
 * Two localization hooks: one maps a parameter name to a string value, and the other loads a
 * UnityEngine.Object subtype from a bundle by path.
 */
using UnityEngine;
using System;



#region ILocalizationParamsManager

namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
        string GetParameterValue(string Param);
	}
}

#endregion




#region IResourceManager_Bundles

namespace I2.Loc
{
    public interface IResourceManager_Bundles
    {
        T LoadFromBundle<T>(string path) where T : UnityEngine.Object;
    }
}
#endregion
