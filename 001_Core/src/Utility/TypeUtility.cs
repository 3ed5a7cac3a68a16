/*
 * Reflection helpers that list every type in the loaded assemblies assignable to T, as Type
 * objects or as assembly-qualified names, with each list led by a null entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;

namespace Utility
{
    public class TypeUtility
    {
        public static IList GetTypes<T>()
        {
            List<Type> list = new List<Type>
            {
                null
            };

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly assembly in assemblies)
            {
                // Includes T itself and any abstract or interface types; GetTypes<View>() gives
                // null, then View and its subclasses in assembly order.
                list.AddRange(assembly.GetTypes().Where(x => typeof(T).IsAssignableFrom(x)));
            }

            return list;
        }

        public static IList GetTypesAsString<T>()
        {
            List<string> list = new List<string>
            {
                null
            };

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly assembly in assemblies)
            {
                // Assembly-qualified names can be turned back into types with Type.GetType.
                list.AddRange(assembly.GetTypes().Where(x => typeof(T).IsAssignableFrom(x)).Select(x=>x.AssemblyQualifiedName));
            }

            return list;
        }
    }
}
