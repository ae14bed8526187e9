using SwissAddonFramework.DI.UserTables;
using SwissAddonFramework.DI;

namespace JalteTix.Logic.DTO {
    /// <summary>
    /// Common creator, modification and permission fields shared by the customize DTOs.
    /// </summary>
    abstract class ACustomizeDTO<DataType>
        : LogicDTOUserTable<DataType>
    where DataType
        : DTOUserTable, new() {

        private string creator;
        private string lastModified;
        private string lastModifiedBy;
        /// <summary>
        /// New objects keep this 15-character value until a stored one is assigned.
        /// </summary>
        private string permission = "111111111111111";
        
        public ACustomizeDTO() : base() {
        }

        [Map]
        public string Creator {
            get {
                return this.creator;
            }
            set {
                this.creator = value;
            }
        }

        [Map]
        public string LastModified {
            get {
                return this.lastModified;
            }
            set {
                this.lastModified = value;
            }
        }

        [Map]
        public string LastModifiedBy {
            get {
                return this.lastModifiedBy;
            }
            set {
                this.lastModifiedBy = value;
            }
        }

        [Map]
        public string Permission {
            get {
                return this.permission;
            }
            set {
                this.permission = value;
            }
        }
        
    }
}
