using System;
using System.Collections.Generic;
using System.Linq;

using SwissAddonFramework;
using SwissAddonFramework.UI.Components;
using SwissAddonFramework.DI.UserTables;

namespace DefineInstalments
{
    /// <summary>
    /// Defines methods to store and retrieve data objects from an internal cache. The key is based on the form UID. 
    /// Use this class to maintain a state of data objects while a form is being edited and processed.
    /// </summary>
    internal class InstalmentCache
    {
        #region Members

        /// <summary>
        /// Created on first access to Instance and kept for the life of the process.
        /// </summary>
        private static InstalmentCache _instance = null;

        #endregion
        public static InstalmentCache Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InstalmentCache();
                }
                return _instance;
            }
        }

        /// <summary>
        /// One instalment list per form UID. The list reference is stored as given, so later
        /// changes by the caller show up in the cache.
        /// </summary>
        private Dictionary<string, List<InstalmentDTO>> _instalmentDic = null;

        private InstalmentCache()
        {
            _instalmentDic = new Dictionary<string, List<InstalmentDTO>>();
        }

        /// <summary>
        /// Returns the item stored in internal cache based on the form UID.
        /// </summary>
        /// <param name="formUID">Unique Form Identifier</param>
        /// <returns>Returns the instalments or null.</returns>
        public List<InstalmentDTO> GetInstalments(string formUID)
        {
            if (_instalmentDic.ContainsKey(formUID))
            {
                return _instalmentDic[formUID];
            }
            return null;
        }

        /// <summary>
        /// Stores the given instalments in internal cache under the given form UID.
        /// </summary>
        /// <param name="formUID">Unique Form Identifier</param>
        /// <param name="instalments">The instalments to store</param>
        public void AddInstalments(string formUID, List<InstalmentDTO> instalments)
        {
            if (!_instalmentDic.ContainsKey(formUID))
            {
                _instalmentDic.Add(formUID, instalments);
                return;
            }
            // A form UID can be cached only once. To replace its list, call RemoveInstalments
            // first.
            throw new Exception("Item already cached: " + formUID);
        }

        /// <summary>
        /// Removes the item from the cache.
        /// </summary>
        /// <param name="formUID">Unique Form Identifier</param>
        public void RemoveInstalments(string formUID)
        {
            // Removing a form UID that is not cached does nothing.
            if (_instalmentDic.ContainsKey(formUID))
            {
                _instalmentDic.Remove(formUID);
                return;
            }
        }

        public bool ContainsIntalments(string formUID)
        {
            return _instalmentDic.ContainsKey(formUID);
        }
    }
}
