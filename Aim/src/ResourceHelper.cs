namespace Aim
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Helper functions for use with resources and resx files
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Returns the text of a resource embeded into the project
        /// </summary>
        /// <param name="asm"></param>
        /// <param name="resName"></param>
        /// <param name="folder">in folder is the resource store in</param>
        /// <returns></returns>
        public static string GetResourceAsString(this Assembly asm, string resName, string folder = null)
        {
            if (null == asm || resName.IsNil()) return string.Empty;

            if (folder.IsNotNil())
                resName = folder + "." + resName;
            string fullResName = asm.GetName().Name + "." + resName;


            using (Stream resStream = asm.GetManifestResourceStream(fullResName))
            using (StreamReader rd = new StreamReader(resStream ?? Stream.Null))
                return rd.ReadToEnd();
        }

        /// <summary>
        /// Gets result of static getters inside resx files
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="resourceType">resource file type</param>
        /// <param name="resourceName">resource name</param>
        /// <returns></returns>
        public static T GetResourceLookup<T>(Type resourceType, string resourceName)
        {
            if (null != resourceType && resourceName.IsNotNil())
            {
                var prop = resourceType.GetProperty(resourceName, BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic);
                if (null == prop)
                    return default(T);
                else
                    return (T)prop.GetValue(null, null);
            }
            else
                return default(T);
        }
    }
}
