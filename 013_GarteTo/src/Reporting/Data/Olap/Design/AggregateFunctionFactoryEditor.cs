/*
 * Drop-down property-grid editor for picking an AggregateFunctionFactory. EditValue builds a
 * ListBox and fills it with every concrete AggregateFunctionFactory subclass from the loaded
 * assemblies that can be instantiated. It then appends the twelve built-in factories, skipping any
 * the list already contains, and shows the list through IWindowsFormsEditorService. A click or the
 * Enter key copies the selected item into oldValue and closes the drop-down, while Escape closes
 * it without changing anything. The fields edSvc, oldValue and listBox are shared between
 * EditValue and these handlers, and EditValue returns oldValue once DropDownControl returns.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Reflection;
using GarteTo.Reporting.Data;
using GarteTo.Reporting.Data.Olap;

namespace GarteTo.Reporting.Data.Olap.Design
{
    internal class AggregateFunctionFactoryEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc;
        private object oldValue;
        private ListBox listBox;
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (edSvc != null)
                {
                    // Preset to the incoming value so that Escape, or closing with nothing
                    // selected, returns the value unchanged.
                    oldValue = value;


                    listBox = new ListBox();
                    // Any exception from scanning assemblies is swallowed so that the built-in
                    // factories are still added below.
                    try
                    {
                        FillAggreagateTableFactory(listBox);
                    }
                    catch
                    {
                    }
                    AddStandartAggreagateFactory(listBox);
                   
                    // Sizing rule: fewer than 5 items gives a fixed 100 pixels, more than 30 items
                    // is capped at 31 rows, and otherwise the height is one row more than the item
                    // count. For example, 10 items with ItemHeight 13 gives 11 * 13 = 143.
                    if (listBox.Items.Count < 5)
                        listBox.Height = 100;
                    else
                        if (listBox.Items.Count > 30)
                            listBox.Height = 31 * listBox.ItemHeight;
                        else
                            listBox.Height = (listBox.Items.Count + 1) * listBox.ItemHeight;
                    listBox.Width = 150;
                    
                    // A single click, not only a double click, commits the current selection and
                    // closes the list.
                    listBox.Click += new EventHandler(DoubleClick);
                    listBox.KeyDown += new System.Windows.Forms.KeyEventHandler(KeyDown);
                

                   
                    // Blocks until CloseDropDown is called from one of the handlers, so the return
                    // below sees whatever the handlers stored in oldValue.
                    edSvc.DropDownControl(listBox);

                }
            }

            return oldValue;
        }

        private void AddStandartAggreagateFactory(ListBox lb)
        {
            AddAggreagateFactory(new AggregateFunctionFactory.Sum(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.Count(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.Avg(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.Min(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.Max(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.EstimateOfStandardDeviation(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.EstimateOfVariance(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.Kurtosis(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.Median(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.Skewness(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.StandardDeviation(), lb);
            AddAggreagateFactory(new AggregateFunctionFactory.Variance(), lb);
        }


        private void AddAggreagateFactory(AggregateFunctionFactory factory, ListBox lb)
        {
            // Contains compares using the factory's Equals, so a built-in factory is skipped only
            // if an equal instance was already added by the assembly scan.
            if (!lb.Items.Contains(factory))
            {
                lb.Items.Add(factory);
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The drop-down style is offered only when an instance is being edited, which matches
            // the checks EditValue makes before it shows the list.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }

        private void Close()
        {
            // SelectedIndex is -1 when nothing is selected, and in that case oldValue keeps the
            // original value.
            if (listBox.SelectedIndex >= 0)
            {
                oldValue = listBox.Items[listBox.SelectedIndex];
            }
            edSvc.CloseDropDown();
        }

        private void DoubleClick(object sender, EventArgs e)
        {
            if (edSvc != null)
            {
                Close();
            }
        }


        private void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                Close();
                // Marking the key as handled keeps Enter from being processed further once the
                // drop-down has closed.
                e.Handled = true;
            }
            else
                if (e.KeyCode == Keys.Escape)
                {
                    // Closes without touching oldValue, so the original value is returned.
                    edSvc.CloseDropDown();
                }
        }

        private void AddAggreagateFactoryFromAssembly(Assembly asm, ListBox lb)
        {
            Type aggreagateTableFactoryType = typeof(AggregateFunctionFactory);
            // GetTypes can throw for an assembly whose types fail to load; the caller catches this
            // per assembly and moves on to the next one.
            Type[] types = asm.GetTypes();
            foreach (Type t in types)
            {
                // Only concrete subclasses qualify, and each needs a parameterless constructor for
                // Activator. A type whose construction throws is skipped silently.
                if (t.IsSubclassOf(aggreagateTableFactoryType) && !t.IsAbstract)
                {
                    try
                    {
                        AggregateFunctionFactory factory = Activator.CreateInstance(t) as AggregateFunctionFactory;
                        if (null!=factory)
                            lb.Items.Add(factory);
                    }
                    catch 
                    { 
                    }
                }
            }
        }

        private void FillAggreagateTableFactory(ListBox lb)
        {
            try
            {
                AggregateFunctionFactory test = new AggregateFunctionFactory.Sum();
            }
            catch
            {
            }
            // Scans every assembly currently loaded in the AppDomain, so factories from assemblies
            // that are not yet loaded do not appear.
            Assembly[] asmlist = System.AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly asm in asmlist)
            {
                try
                {
                    AddAggreagateFactoryFromAssembly(asm, lb);
                }
                catch
                { 
                }
            }
        }


    }
}
