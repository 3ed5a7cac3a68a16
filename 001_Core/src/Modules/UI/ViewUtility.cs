/*
 * Finds View subclasses across every loaded assembly by reflection and returns lists that start
 * with a null entry. Each method scans the assemblies of AppDomain.CurrentDomain and keeps the
 * types assignable to View, or to a given View-derived type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;

using Newtonsoft.Json;
using System.Collections;

namespace Modules.UI
{
    public class ViewUtility
    {
        #region Screen types

        public static IList GetScreensTypes()
        {
            // The list always starts with null, so with no matches it still has one element and
            // real types begin at index 1.
            List<Type> list = new List<Type>
            {
                null
            };

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly assembly in assemblies)
            {
                // The name filter drops View itself, along with any other type whose simple name
                // is View, but keeps abstract subclasses.
                list.AddRange(assembly.GetTypes()
                    .Where(x => typeof(View).IsAssignableFrom(x))
                    .Where(x => x.Name != typeof(View).Name));
            }

            return list;
        }

        public static IList GetScreenTypesAsStrings(bool useAssemblyQualifiedName = true)
        {
            List<string> list = new List<string>
            {
                null
            };

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly assembly in assemblies)
            {
                // With useAssemblyQualifiedName false only short names are returned, so same-named
                // classes in different namespaces cannot be told apart.
                list.AddRange(assembly.GetTypes()
                    .Where(x => typeof(View).IsAssignableFrom(x))
                    .Where(x => x.Name != typeof(View).Name)
                    .Select(x => useAssemblyQualifiedName ? x.AssemblyQualifiedName : x.Name));
            }

            return list;
        }

        public static IList GetScreenTypeInheritingFrom(Type baseScreenType)
        {
            List<Type> list = new List<Type>
            {
                null
            };

            // Unlike the other two methods, the base type itself is included, so passing
            // typeof(View) lists View too; a null argument takes the error branch.
            if (typeof(View).IsAssignableFrom(baseScreenType))
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

                foreach (Assembly assembly in assemblies)
                {
                    list.AddRange(assembly.GetTypes().Where(x => baseScreenType.IsAssignableFrom(x)));
                }
            }
            else
            {
                Debug.LogError("You need to pass a valid screen type that inherits from View");
            }

            return list;
        }

        #endregion
    }
}
