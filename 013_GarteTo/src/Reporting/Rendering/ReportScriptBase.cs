/*
 * Gives report scripts a base class with access to the document, the data objects and the render
 * engine passed at construction. Page number, page count, column number, current time, totals,
 * group and parameters are read from the engine on every call, so they follow rendering as it
 * advances.
 */
using System;
using GarteTo.Reporting.DOM;
using GarteTo.Reporting.Components;

namespace GarteTo.Reporting.Rendering
{
    public class ReportScriptBase
    {
        private Document document;
        private RenderEngine engine;
        private ObjectPointerCollection dataObjects;
        
		public ReportScriptBase(Document document, ObjectPointerCollection dataObjects, RenderEngine engine)
        {
            this.document = document;
            this.dataObjects = dataObjects;
            this.engine = engine;
        }

        public Document Document
        {
            get { return document; }
        }

        public RenderEngine Engine
        {
            get { return engine;}
        }

        public ObjectPointerCollection DataObjects
        {
            get { return dataObjects; }
        }

        public int PageNumber
        {
            get { return engine.PageNumber; }
        }

        public int PageCount
        {
            get { return engine.PageCount; }
        }

        public int ColumnNumber
        {
            get { return engine.ColumnNumber; }
        }

        public DateTime Now
        {
            get { return engine.Now; }
        }

        /// <summary>
        /// Virtual so that a derived script can change how fields are looked up; by default it asks
        /// the engine's data navigation manager.
        /// </summary>
        public virtual object GetData(string dataMember)
        {
            return Engine.DataNavigationManager.GetFieldValue(dataMember);
        }

        public object GetTotal(string name)
        {
            return Engine.GetTotal(name);
        }

        public object GetRunningTotal(string name)
        {
            return Engine.GetRunningTotal(name); 
        }

        public object Group
        {
            get { return Engine.GetCurrentGroup(); }
        }

        /// <summary>
        /// Looks up Engine.Parameters by name and returns the result of that parameter's GetValue.
        /// </summary>
        public object GetParameter(string paramName)
        {
            return Engine.Parameters[paramName].GetValue();
        }
    }
}
