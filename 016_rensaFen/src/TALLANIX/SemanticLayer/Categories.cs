/*
 * Keeps a three-level tree of string-keyed tables: Categories maps to FormTypes, FormTypes maps to
 * LDDataSources, and LDDataSources maps to LDDataSource entries that carry a name. Each level's
 * Add replaces an existing key instead of throwing. The two lower indexers create an empty child
 * when a missing key is read, so a caller can write a path like cats["a"]["b"]["c"] once "a"
 * exists.
 */
using System.Collections;
using TALLANIX;

namespace TALLANIX.SemanticLayer
{
    public class Categories
    {
        public FormTypes this[string key]
        {
            // Hashtable returns null for an absent key, so unlike the lower levels this getter
            // yields null and adds nothing.
            get { return (FormTypes)this.categories[key]; }
            set { this.categories[key] = value; }
        }

        private Hashtable categories = new Hashtable();

        public Categories()
        {
        }

        internal void AddCategory(string key)
        {
            AddCategory(key, new FormTypes());
        }

        /// <summary>
        /// Calling this twice with one key keeps only the second FormTypes.
        /// </summary>
        internal void AddCategory(string key, FormTypes ft)
        {
            if (!this.categories.Contains(key))
            {
                this.categories.Add(key, ft);
            }
            else
                this.categories[key] = ft;
        }

        public bool CategoryExists(string name)
        {
            return categories.Contains(name);
        }

        /// <summary>
        /// The live table is returned, so callers' edits change this object directly.
        /// </summary>
        public Hashtable GetCategories()
        {
            return categories;
        }
    }


    public class FormTypes
    {
        public LDDataSources this[string key]
        {
            get
            {
                // A plain read inserts an empty LDDataSources, so after ft["x"] is read,
                // FormTypeExists("x") returns true.
                if (!formTypes.Contains(key))
                {
                    Add(key, new LDDataSources());
                }
                return (LDDataSources)this.formTypes[key];
            }
            set { this.Add(key, value); }
        }

        public void Add(string key, LDDataSources cat)
        {
            if (!this.formTypes.Contains(key))
            {
                this.formTypes.Add(key, cat);
            }
            else
                this.formTypes[key] = cat;
        }

        public bool FormTypeExists(string name)
        {
            return formTypes.Contains(name);
        }

        public Hashtable GetFormTypes()
        {
            return formTypes;
        }
        private Hashtable formTypes = new Hashtable();
    }



    public class LDDataSources
    {

        public LDDataSource this[string key]
        {
            get
            {
                // As in FormTypes, reading an absent key stores a new LDDataSource, which makes
                // DataSourceExists true for it from then on.
                if (!ldDataSources.Contains(key))
                {
                    Add(key, new LDDataSource());
                }
                return (LDDataSource)this.ldDataSources[key];
            }
            set { this.Add(key, value); }
        }

        public void Add(string key, LDDataSource cat)
        {
            if (!this.ldDataSources.Contains(key))
            {
                this.ldDataSources.Add(key, cat);
            }
            else
                this.ldDataSources[key] = cat;
        }

        public bool DataSourceExists(string name)
        {
            return ldDataSources.Contains(name);
        }

        public Hashtable GetDataSources()
        {
            return ldDataSources;
        }
        private Hashtable ldDataSources = new Hashtable();
    }

    public class LDDataSource
    {
        public string DataSourceName = "";
        private Hashtable ldParameters;

    }
}
