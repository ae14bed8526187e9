/*
 * Wraps an internal UDTForm for outside callers. UDTHandlerForm.GetByFormUID finds the form by its
 * UID, and its Grid adds rows and sets cell values on the form's data table while the form is
 * frozen.
 */
using System;
using System.Collections.Generic;
using LayoutHelper;
using BrilaNix.Logic;
using BrilaNix.Data;
using BrilaNix.View;
using SwissAddonFramework.UI.Components;

namespace UDTHandler
{
    public class Grid
    {
        #region Private Fields
        private UDTForm udtForm;
        #endregion
        #region Constructors
        private Grid(UDTForm udtForm)
        {
            this.udtForm = udtForm;
        }
        /// <summary>
        /// Returns a new wrapper on every call. Every wrapper built on the same UDTForm acts on
        /// that form's state.
        /// </summary>
        internal static Grid GetInstance(UDTForm udtForm)
        {
            return new Grid(udtForm);
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// The form is unfrozen in the finally block, so it thaws even if addRow throws.
        /// </summary>
        public void AddRow()
        {
            try
            {
                this.udtForm._form.Freeze(true);
                udtForm.addRow();
            }
            finally
            {
                this.udtForm._form.Freeze(false);
            }
        }
        /// <summary>
        /// Writes one column of one row through the form's data table handler, then puts the form
        /// into Update mode. gridRowIndex is passed on unchanged.
        /// </summary>
        public void SetValue(string columnUniqueId, int gridRowIndex, string value)
        {
            try
            {
                this.udtForm._form.Freeze(true);
                Dictionary<string, string> t = new Dictionary<string, string>();
                t.Add(columnUniqueId, value);
                udtForm._dataTableHandler.SetValues(gridRowIndex, t);
                this.udtForm._form.Mode = ModeComponent.FormModes.Update;
            }
            finally
            {
                this.udtForm._form.Freeze(false);
            }
        }
        #endregion
    }
    
    public class UDTHandlerForm
    {
        #region Private Fields
        private UDTForm udtForm;
        #endregion
        #region Constructors
        private UDTHandlerForm(UDTForm udtForm)
        {
            this.udtForm = udtForm;
            this.Grid = Grid.GetInstance(udtForm); 
        }
        #endregion
        #region Public Properties
        public Grid Grid { get; private set; }
        #endregion
        #region Public Methods
        public static UDTHandlerForm GetByFormUID(string formUID)
        {
            UDTForm udtForm = UDTForm.GetByFormUID(formUID);
            if (udtForm == null)
            {
                // An unknown UID throws instead of returning null, so callers never receive a null
                // wrapper.
                throw new Exception(string.Format("Invalid UDT Handler FormUID: {0}", formUID));
            }
            return new UDTHandlerForm(udtForm); 
        } 
        #endregion
    }  
    
}
