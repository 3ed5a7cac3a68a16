/*
 * Unity asset that stores one list of field names for each entry of the Fields enum.
 */
using LEGO.Core.Attributes;
using UnityEngine;

namespace LEGO.Tests
{
    public class RequiredFields : ScriptableObject
    {
        [NamedArray(typeof(Fields))]
        public FieldsArray[] requiredFields;
        
        /// <summary>
        /// GENERAL is 0 and each later value counts up by one, so the values can serve as array
        /// indexes.
        /// </summary>
        public enum Fields
        {
            GENERAL=0,
            LEGOID,
            FRIENDS,
            LEADERBOARDS,
            APP_STATE,
            BOOST,
            GALLERY,
            REWARDS
        }

        [System.Serializable]
        public class FieldsArray
        {
            public string[] fields;
        };
    }

}
