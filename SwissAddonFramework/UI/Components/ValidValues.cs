using System.Collections.Generic;

namespace SwissAddonFramework.UI.Components
{
    /// <summary>
    /// The valid values (value and description) of a combo box or column, or a list of them made with
    /// CreateNew to hand to one later.
    /// </summary>
    public class ValidValues
    {
        private readonly SAPbouiCOM.ValidValues values;

        internal ValidValues(SAPbouiCOM.ValidValues values)
        {
            this.values = values;
        }

        public static ValidValues CreateNew()
        {
            return new ValidValues(new SAPbouiCOM.ValidValues());
        }

        public List<SAPbouiCOM.ValidValue> Values
        {
            get
            {
                List<SAPbouiCOM.ValidValue> list = new List<SAPbouiCOM.ValidValue>();
                for (int i = 0; i < values.Count; i++)
                    list.Add(values.Item(i));
                return list;
            }
        }

        public int Count { get { return values.Count; } }

        public void Add(string value, string description)
        {
            values.Add(value, description);
        }

        public void Add(ValidValue validValue)
        {
            values.Add(validValue.Value, validValue.Description);
        }

        /// <summary>Removes the value at the index (an int) or with the value (a string).</summary>
        public void Remove(object index)
        {
            values.Remove(index, index is int ? SAPbouiCOM.BoSearchKey.psk_Index : SAPbouiCOM.BoSearchKey.psk_ByValue);
        }

        public void Remove(object index, SAPbouiCOM.BoSearchKey searchKey)
        {
            values.Remove(index, searchKey);
        }

        /// <summary>Copies the values into the client's list of an item or column.</summary>
        internal void CopyTo(SAPbouiCOM.ValidValues target)
        {
            foreach (SAPbouiCOM.ValidValue v in Values)
                target.Add(v.Value, v.Description);
        }
    }
}
