/*
 * Maps one row of the SWA_MODULES table describing a module file: its release date, file name and
 * hash, GUID, name, version and changelog link, plus length, data id and sequence numbers, a memo
 * data payload, a memo dependency list and three integer flags. Unlike the COR_COR tables, no
 * property here declares a default value through attributes. The empty METHODS region adds no
 * behaviour beyond what the base class provides.
 */
using System;
using SwissAddonFramework.DI;
using SwissAddonFramework.DI.UserTables;

namespace privoRa.Loader.Data
{
    #region System

    [Tablename("SWA_MODULES")]
    public class SWA_MODULES : DTOUserTable
    {
        #region VARIABLES
        /// <summary>
        /// A DateTime cannot be null, so the field's own default is DateTime.MinValue rather than
        /// an empty value.
        /// </summary>
        protected DateTime releaseDate;
        protected string fileName;
        protected double fileHash;
        protected string sipguid;
        protected int length;
        protected int dataId;
        protected int dataSequence;
        protected string data;
        protected string dependencies;
        protected string sipname;
        protected double sipversion;
        protected string sipchangeloglink;
        protected int web;
        protected int toinstall;
        protected int hidden;
        #endregion

        #region PROPERTIES
        [ToPersist]
        [FieldType(FieldTypes.db_Date)]
        [Description("Release Date")]
        public DateTime ReleaseDate
        {
            get { return releaseDate; }
            set { releaseDate = value; }
        }

        [FieldType(FieldTypes.db_Alpha)]
        [ToPersist]
        [Description("File Name")]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// The hash is kept as a double and stored in a float column, so it is compared as a number
        /// rather than as hex text, and integers above 2^53 lose precision in a double.
        /// </summary>
        [FieldType(FieldTypes.db_Float)]
        [ToPersist]
        [Description("File Hash")]
        public double FileHash
        {
            get { return fileHash; }
            set { fileHash = value; }
        }

        [FieldType(FieldTypes.db_Alpha)]
        [ToPersist]
        [Description("Sip GUID")]
        public string SipGuid
        {
            get { return sipguid; }
            set { sipguid = value; }
        }

        /// <summary>
        /// Size(11) leaves room for eleven characters, enough for any int including the sign, as in
        /// -2147483648.
        /// </summary>
        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        [Size(11)]
        [Description("Length")]
        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        [Size(11)]
        [Description("Data ID")]
        public int DataId
        {
            get { return dataId; }
            set { dataId = value; }
        }

        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        [Size(11)]
        [Description("Data Sequence")]
        public int DataSequence
        {
            get { return dataSequence; }
            set { dataSequence = value; }
        }

        [FieldType(FieldTypes.db_Memo)]
        [ToPersist]
        [Description("Data")]
        public string Data
        {
            get { return data; }
            set { data = value; }
        }

        [FieldType(FieldTypes.db_Memo)]
        [ToPersist]
        [Description("Dependencies")]
        public string Dependencies
        {
            get { return dependencies; }
            set { dependencies = value; }
        }

        [FieldType(FieldTypes.db_Alpha)]
        [ToPersist]
        [Description("Sip Name")]
        public string SipName
        {
            get { return sipname; }
            set { sipname = value; }
        }

        /// <summary>
        /// A version held as a double loses trailing zeros: 1.10 and 1.1 are the same value, so
        /// 1.10 cannot be told apart from 1.1 or ordered after 1.9.
        /// </summary>
        [FieldType(FieldTypes.db_Float)]
        [ToPersist]
        [Description("Sip Version")]
        public double SipVersion
        {
            get { return sipversion; }
            set { sipversion = value; }
        }

        [FieldType(FieldTypes.db_Alpha)]
        [ToPersist]
        [Description("Sip Changelog Link")]
        public string SipChangelogLink
        {
            get { return sipchangeloglink; }
            set { sipchangeloglink = value; }
        }

        /// <summary>
        /// Web, ToInstall and Hidden are int columns, not booleans, so any integer can be stored;
        /// nothing here restricts them to 0 or 1.
        /// </summary>
        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        [Size(11)]
        [Description("Web")]
        public int Web
        {
            get { return web; }
            set { web = value; }
        }

        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        [Size(11)]
        [Description("To Install")]
        public int ToInstall
        {
            get { return toinstall; }
            set { toinstall = value; }
        }

        [FieldType(FieldTypes.db_Numeric)]
        [ToPersist]
        [Size(11)]
        [Description("Hidden")]
        public int Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }
        #endregion
        #region METHODS
        #endregion
    }
    #endregion
}
