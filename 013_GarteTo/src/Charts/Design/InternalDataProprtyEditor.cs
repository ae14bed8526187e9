/*
 * Lets a designer pick a series data property from a list or compose an expression for it.
 * InternalDataProprtyEditor lists an expression entry followed by the property names of the edited
 * series' data source. When the expression entry is chosen, it opens the expression editor with an
 * InternalExpressionDataService built from that same source and member. The service offers the
 * data source fields as tree nodes and returns empty collections for functions, environment
 * variables and context.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using GarteTo.Framework;

namespace GarteTo.Charts.Design
{
    [ExcludeDocumentation]
    [System.Runtime.InteropServices.ComVisible(true)]public class InternalExpressionDataService : GarteTo.Framework.Expressions.Design.IExpressionDataService, IServiceProvider
    {
        private object dataSource;
        private string dataMember;

        public InternalExpressionDataService(object dataSource, string dataMember)
        {
            this.dataSource = dataSource;
            this.dataMember = dataMember;
        }

        public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetCustomFuntions()
        {
            return new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();
        }

        public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetDataSourceFields()
        {
            GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection nodes = new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();
            // Each property name becomes a node whose name and text are the same string.
            String[] properties = SeriesDataBindingHelper.GetPropertyNames(dataSource, dataMember);

            foreach (String propName in properties)
            {
                nodes.Add(new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNode(propName, propName, propName.Length + 1));
            }

            return nodes;
        }

        public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetEnvironmentVariables()
        {
            return new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();
        }

        public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetDetailEnvironment(string name)
        {
            return new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();
        }

        public GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection GetDetailContext()
        {
            return new GarteTo.Framework.Expressions.Design.ExpressionDataTreeNodeCollection();
        }

        /// <summary>
        /// Answers only requests for the expression data service, returning itself; any other
        /// service type yields null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(GarteTo.Framework.Expressions.Design.IExpressionDataService))
                return this;
            
            return null;
        }
    }

    internal class InternalDataProprtyEditor : DataPropertyEditor
    {
        /// <summary>
        /// GetProperties sets this field and GetValue reads it, so the editor relies on the list
        /// having been built for the same instance before a value is chosen; while it is null, the
        /// expression editor gets a null source and member.
        /// </summary>
        private Series series = null;

        protected override String[] GetProperties(ITypeDescriptorContext context)
        {
            System.Collections.ArrayList propNames = new System.Collections.ArrayList();
            // The expression entry always comes first, so the list is never empty even without a
            // series or data source.
            propNames.Add(DesignSeries.ExpressionString);

            if (context != null && context.Instance != null)
            {
                series = context.Instance as Series;

                if ( series != null)
                    propNames.AddRange(SeriesDataBindingHelper.GetPropertyNames(series.GetDataSource(), series.DataMember));
            }

            return propNames.ToArray(typeof(String)) as String[];
        }

        protected override String GetValue(String selectedItem, String oldValue)
        {
            // Null or the None entry clears the binding by returning an empty string.
            if (selectedItem == null || selectedItem == DesignSeries.NoneString)
                return String.Empty;
            else if (selectedItem == DesignSeries.ExpressionString)
            {
                using (GarteTo.Framework.Expressions.Design.ExpressionEditorForm expEditor =
                    new GarteTo.Framework.Expressions.Design.ExpressionEditorForm(
                        new InternalExpressionDataService(series != null ? series.GetDataSource() : null, series != null ? series.DataMember : null)))
                {
                    // Cancelling the dialog keeps the previous value rather than clearing it.
                    if (expEditor.ShowDialog() == DialogResult.OK)
                        return expEditor.Expression;

                    return oldValue;
                }
            } 
            else 
                return selectedItem;
        }
    }
}
